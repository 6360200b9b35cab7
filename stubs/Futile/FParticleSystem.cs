// Stands in for Futile's FParticleSystem and FParticleDefinition: a fixed pool of particles, each
// live until its lifetime runs out (counted down by Time.deltaTime each frame while on a stage).
// Nothing is drawn, so where they move is not kept.
using System;
using UnityEngine;

public class FParticleDefinition
{
	public FAtlasElement element;
	public float x, y, speedX, speedY;
	public float lifetime = 1;
	public float startScale = 1, endScale = 1, startRotation, endRotation;
	public Color startColor = Color.white, endColor = Color.white;

	public FParticleDefinition(FAtlasElement element) { this.element = element; }
}

public class FParticleSystem : FNode
{
	// Live while timeLeft > 0.
	private class Particle
	{
		public FAtlasElement element;
		public float timeLeft;
	}

	private Particle[] _particles;
	private int _nextIndex;

	public bool shouldNewParticlesOverwriteExistingParticles = true;
	public float accelX;

	public FParticleSystem(int maxParticleCount)
	{
		_particles = new Particle[maxParticleCount];
		for (int i = 0; i < maxParticleCount; i++) _particles[i] = new Particle();
		ListenForUpdate(HandleUpdate);
	}

	public int maxParticleCount { get { return _particles.Length; } }
	public int availableParticleCount
	{
		get
		{
			int count = 0;
			foreach (Particle p in _particles) if (p.timeLeft <= 0) count++;
			return count;
		}
	}

	/// <summary>Uses a free slot; when none is free, overwrites the oldest particle or drops the new one.</summary>
	public void AddParticle(FParticleDefinition definition)
	{
		Particle p = null;
		for (int i = 0; i < _particles.Length && p == null; i++)
		{
			Particle candidate = _particles[(_nextIndex + i) % _particles.Length];
			if (candidate.timeLeft <= 0) p = candidate;
		}
		if (p == null)
		{
			if (!shouldNewParticlesOverwriteExistingParticles || _particles.Length == 0) return;
			p = _particles[_nextIndex];
		}
		_nextIndex = (Array.IndexOf(_particles, p) + 1) % _particles.Length;

		p.element = definition.element;
		p.timeLeft = definition.lifetime;
	}

	private void HandleUpdate()
	{
		foreach (Particle p in _particles) if (p.timeLeft > 0) p.timeLeft -= Time.deltaTime;
	}

	internal override string Describe()
	{
		int live = _particles.Length - availableParticleCount;
		foreach (Particle p in _particles)
			if (p.timeLeft > 0) return "particles " + p.element.name + " x" + live + " " + PositionText();
		return null;
	}
}
