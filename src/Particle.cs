using UnityEngine;

/// <summary>
/// One particle of ParticleSystems: a sprite and the state its system moves, scales, colours and
/// turns it by. ParticleSystems sets every field when it spawns it.
/// </summary>
public class Particle : FSprite
{
	public ParticleEmitter emitter;
	public ParticleTypes type;

	public Vector2 position;
	public Vector2 startPos;
	public Vector2 endPos;
	public Vector2 direction;
	public EaseMethods moveEaseMethod;

	// Radial
	public float radius;
	public float radiusDelta;
	public float angle;
	public float radiansPerSecond;

	// Gravity
	public float radialAcceleration;
	public float tangentialAcceleration;

	public float timeToLive;
	public float timeLived;
	public float progress;

	public float particleSizeStart;
	public float particleSizeFinish;
	public EaseMethods particleSizeEaseMethod;

	public Color colorStart;
	public Color colorFinish;
	public EaseMethods colorEaseMethod;

	public float hslProgress;
	public float hslSpeed;
	public float saturation;
	public float lumination;

	public float rotationStart;
	public float rotationFinish;
	public EaseMethods rotationEaseMethod;

	public Particle(FAtlasElement element) : base(element)
	{
	}
}

/// <summary>
/// Linear eases from the start to start + direction over the life; Radial circles in toward the
/// start; Gravity accelerates by the emitter's gravity and the radial and tangential pulls.
/// </summary>
public enum ParticleTypes
{
	Linear,
	Radial,
	Gravity
}

public enum ParticleColorTypes
{
	RGB,
	HSL
}

public enum RotationTypes
{
	StartEnd,
	PerSecond
}
