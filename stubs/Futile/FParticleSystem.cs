// Stands in for Futile's FParticleSystem and FParticleDefinition: a fixed pool of particles that
// move by their speed (plus the system's acceleration) until their lifetime runs out. While on a
// stage the system advances each frame by Time.deltaTime. Nothing is drawn.
using System;
using UnityEngine;

public class FParticleDefinition
{
	public FAtlasElement element;
	public float x, y, speedX, speedY;
	public float lifetime = 1, delay;
	public float startScale = 1, endScale = 1, startRotation, endRotation;
	public Color startColor = Color.white, endColor = Color.white;

	public FParticleDefinition(FAtlasElement element) { this.element = element; }
}

public class FParticleSystem : FNode
{
	private class Particle
	{
		public bool isActive;
		public FAtlasElement element;
		public float x, y, speedX, speedY, timeLeft, delay;
	}

	private Particle[] _particles;
	private int _nextIndex;
	private int _availableParticleCount;

	public bool shouldNewParticlesOverwriteExistingParticles = true;
	public float accelX;

	public FParticleSystem(int maxParticleCount)
	{
		_particles = new Particle[maxParticleCount];
		for (int i = 0; i < maxParticleCount; i++) _particles[i] = new Particle();
		_availableParticleCount = maxParticleCount;
		ListenForUpdate(HandleUpdate);
	}

	public int maxParticleCount { get { return _particles.Length; } }
	public int availableParticleCount { get { return _availableParticleCount; } }

	/// <summary>Uses a free slot; when none is free, overwrites the oldest particle or drops the new one.</summary>
	public void AddParticle(FParticleDefinition definition)
	{
		Particle p = null;
		for (int i = 0; i < _particles.Length && p == null; i++)
		{
			Particle candidate = _particles[(_nextIndex + i) % _particles.Length];
			if (!candidate.isActive) p = candidate;
		}
		if (p == null)
		{
			if (!shouldNewParticlesOverwriteExistingParticles || _particles.Length == 0) return;
			p = _particles[_nextIndex];
		}
		else _availableParticleCount--;
		_nextIndex = (Array.IndexOf(_particles, p) + 1) % _particles.Length;

		p.isActive = true;
		p.element = definition.element;
		p.x = definition.x;
		p.y = definition.y;
		p.speedX = definition.speedX;
		p.speedY = definition.speedY;
		p.timeLeft = definition.lifetime;
		p.delay = definition.delay;
	}

	private void HandleUpdate()
	{
		float dt = Time.deltaTime;
		foreach (Particle p in _particles)
		{
			if (!p.isActive) continue;
			if (p.delay > 0)
			{
				p.delay -= dt;
				continue;
			}
			p.timeLeft -= dt;
			if (p.timeLeft <= 0)
			{
				p.isActive = false;
				_availableParticleCount++;
				continue;
			}
			p.speedX += accelX * dt;
			p.x += p.speedX * dt;
			p.y += p.speedY * dt;
		}
	}

	internal override string Describe()
	{
		int live = _particles.Length - _availableParticleCount;
		if (live == 0) return null;
		foreach (Particle p in _particles)
			if (p.isActive) return "particles " + p.element.name + " x" + live + " " + PositionText();
		return null;
	}
}
