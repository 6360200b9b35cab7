using UnityEngine;

/// <summary>
/// Settings and counters of one emitter in ParticleSystems. Each value with a Variance is spread
/// by up to that much either way per particle. Emitters are pooled and reused, so whoever sets one
/// up sets every value it relies on (see Effects.InitEmitter_*).
/// </summary>
public class ParticleEmitter
{
	public bool active;
	public FAtlasElement element;
	public FContainer layer;
	public FShader shader;

	public ParticleTypes emitterType;
	public EmitterSpawnTypes spawnType;
	public ParticleColorTypes colorTypes;
	public RotationTypes rotationType;

	// Emission: up to maxParticles alive, emissionRate a second, for duration seconds (-1: until
	// killed).
	public int maxParticles;
	public float emissionRate;
	public float duration;
	public int particleCount;
	public float emitCounter;
	public float elapsedTime;

	public Vector2 sourcePosition;
	public Vector2 sourcePositionVariance;
	public float sourceRadius;

	// Direction in degrees, and speed (Linear: the whole distance travelled).
	public float angle;
	public float angleVariance;
	public float speed;
	public float speedVariance;
	public EaseMethods moveEaseMethod;
	public Vector2 gravity;
	public float radialAcceleration;
	public float tangentialAcceleration;

	// Radial
	public float maxRadius;
	public float maxRadiusVariance;
	public float minRadius;
	public float rotatePerSecond;
	public float rotatePerSecondVariance;

	public float particleLifespan;
	public float particleLifespanVariance;

	public float startParticleSize;
	public float startParticleSizeVariance;
	public float finishParticleSize;
	public float finishParticleSizeVariance;
	public EaseMethods particleSizeEaseMethod;

	public Color startColor;
	public Color startColorVariance;
	public Color finishColor;
	public Color finishColorVariance;
	public EaseMethods colorEaseMethod;
	public bool fadeParticlesIn;

	public float hslProgress;
	public float hslProgressVariance;
	public float hslSpeed;
	public float hslSpeedVariance;
	public float saturation;
	public float saturationVariance;
	public float lumination;
	public float luminationVariance;

	public float rotationStart;
	public float rotationStartVariance;
	public float rotationEnd;
	public float rotationEndVariance;
	public EaseMethods rotationEaseMethod;
}

/// <summary>
/// Point spawns around sourcePosition; Circle spawns on the circle of sourceRadius, at the angle
/// the particle moves along.
/// </summary>
public enum EmitterSpawnTypes
{
	Point,
	Circle
}
