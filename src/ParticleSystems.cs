/*
 * Runs a pooled 2D particle simulation. Emitters come from an object pool and spawn particles at
 * their emission rate; each Update then ages, moves, colors, scales and rotates the live particles
 * and writes their drawn positions. Particles live in one array whose first _particleCount slots
 * are alive, while the rest are kept for reuse, and the array grows in fixed steps when it is
 * full. Each particle keeps a reference to its emitter, which Update reads for gravity, minimum
 * radius, color mode and rotation mode. Each emitter counts its live particles, so it goes back to
 * the pool only once it is inactive and empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ParticleSystems
{
	public string name;

	/// <summary>
	/// Slots 0 to _particleCount - 1 hold live particles and the tail holds spare instances; dead
	/// ones are swapped past that boundary instead of being freed.
	/// </summary>
	Particle[] _particles;
	/// <summary>
	/// Current array length, kept equal to _particles.Length through every resize.
	/// </summary>
	int _totalParticles;
	/// <summary>
	/// Growth step for the array; with the constructor defaults it adds 8 slots each time the array
	/// fills.
	/// </summary>
	int _increaseAmount;
	int _particleCount;
	
	/// <summary>
	/// The factory creates emitters on demand, and Update hands them back once they are inactive
	/// with no particles left.
	/// </summary>
	ObjectPool<ParticleEmitter> _emitterPool = new ObjectPool<ParticleEmitter>( 
		() => new ParticleEmitter(),
		0
	);
	List<ParticleEmitter> _activeEmitters = new List<ParticleEmitter>();

	/// <summary>
	/// Every slot is filled up front, so GetParticle hands out an existing instance and allocates
	/// nothing until capacity is exceeded.
	/// </summary>
	public ParticleSystems(int totalParticles = 8, int increaseAmount = 8)
	{
		_totalParticles = totalParticles;
		_increaseAmount = increaseAmount;

		_particles = new Particle[_totalParticles];
		
		for (int i = 0; i < _totalParticles; i++)
		{
			_particles[i] = new Particle(Futile.whiteElement);
		}
	}

	/// <summary>
	/// Returns the first spare slot and marks it live by advancing _particleCount. When every slot
	/// is live it first grows by _increaseAmount, so with the defaults the ninth request grows the
	/// array from 8 to 16.
	/// </summary>
	Particle GetParticle()
	{
		if (_particleCount == _totalParticles)
		{
			int oldSize = _totalParticles;
			_totalParticles += _increaseAmount;
			Debug.Log("Particle array increased to " + _totalParticles + " particles (" + name + ")");
			Array.Resize<Particle>(ref _particles, _totalParticles);
			
			// Array.Resize leaves the new slots null, so they are filled here before one is
			// returned.
			for (int i = oldSize; i < _totalParticles; i++)
			{
				_particles[i] = new Particle(Futile.whiteElement);
			}
		}

		// get particle and increment particleCount.
		return _particles[_particleCount++];
	}

	/// <summary>
	/// Returns false while the emitter already has maxParticles alive. Each variance is multiplied
	/// by its own NMRandom.Neg() draw, so related fields vary independently.
	/// </summary>
	private bool AddParticle(ParticleEmitter e)
	{
		// does the emitter already have its max amount of live particles?
		if (e.particleCount == e.maxParticles)
		{
			return false;
		}

		Particle p = GetParticle();
		
		if (p == null)
		{
			return false;
		}
		
		p.element = e.element;
		p.HandleElementChanged ();
		
		// Adding the particle to the emitter's layer makes it visible; Update removes it from its
		// container when it dies.
		e.layer.AddChild(p);
		
		p.emitter = e;
		p.type = e.emitterType;
		p.shader = e.shader;
		
		// handle positioning
		float angle = NMMath.DegreesToRadians(e.angle + e.angleVariance * NMRandom.Neg());
		
		// Point scatters around sourcePosition by the variance. Circle puts the particle on a ring
		// of sourceRadius at the sampled angle and then adds the same variance. Any other spawn
		// type keeps whatever position the reused particle last held.
		switch (e.spawnType)
		{
		case EmitterSpawnTypes.Point:
			p.position.x = e.sourcePosition.x + e.sourcePositionVariance.x * NMRandom.Neg();
			p.position.y = e.sourcePosition.y + e.sourcePositionVariance.y * NMRandom.Neg();
			break;
		
		case EmitterSpawnTypes.Circle:
			p.position.x = e.sourcePosition.x + Mathf.Cos(angle) * e.sourceRadius;
			p.position.y = e.sourcePosition.y + Mathf.Sin(angle) * e.sourceRadius;
			p.position.x += e.sourcePositionVariance.x * NMRandom.Neg();
			p.position.y += e.sourcePositionVariance.y * NMRandom.Neg();
			break;

		default: break;
		}

		// The spawn point is kept because Linear eases from it, Radial orbits around it and
		// Gravity measures its radial direction from it.
		p.startPos.x = p.position.x;
		p.startPos.y = p.position.y;
		p.moveEaseMethod = e.moveEaseMethod;
		

		// movement handling
		Vector2 vDir = new Vector2(Mathf.Cos(angle) ,Mathf.Sin(angle));
		// Direction is a velocity in units per second. Gravity adds acceleration to it each frame,
		// and Linear uses it as the whole trip over the lifetime: speed 50 at angle 0 puts endPos
		// 50 units right of the start.
		float speed = e.speed + e.speedVariance * NMRandom.Neg();
		p.direction = vDir * speed;

		if (e.emitterType == ParticleTypes.Linear)
		{
			p.endPos = p.startPos + p.direction;
		}
		
		// for ParticleTypes.Radial
		p.radius = e.maxRadius + e.maxRadiusVariance * NMRandom.Neg();
		// Per second; Update subtracts it times the frame time. For example, maxRadius 100 and
		// lifespan 2 give 50 per second.
		p.radiusDelta = e.maxRadius / e.particleLifespan;
		p.angle = NMMath.DegreesToRadians(e.angle + e.angleVariance * NMRandom.Neg());
		p.radiansPerSecond = NMMath.DegreesToRadians(e.rotatePerSecond + e.rotatePerSecondVariance * NMRandom.Neg());
		p.radialAcceleration = e.radialAcceleration;
		p.tangentialAcceleration = e.tangentialAcceleration;
		
		// Lifespan is clamped at zero; with zero lifetime, timeLived is never below timeToLive, so
		// Update removes the particle on its first pass.
		p.timeToLive = Mathf.Max(0, e.particleLifespan + e.particleLifespanVariance * NMRandom.Neg());
		p.timeLived = 0;

		// scale
		float startParticleSize = e.startParticleSize + e.startParticleSizeVariance * NMRandom.Neg();
		float endParticleSize = e.finishParticleSize + e.finishParticleSizeVariance * NMRandom.Neg();
		p.particleSizeStart = Mathf.Max(0, startParticleSize);
		p.particleSizeFinish = Mathf.Max(0, endParticleSize);

		// Scale, color and rotation take their start values here, so a particle drawn before its
		// first Update already looks right.
		p.scale = p.particleSizeStart;
		p.particleSizeEaseMethod = e.particleSizeEaseMethod;
		
		// color
		Color startColor = Color.black;
		startColor.r = e.startColor.r + e.startColorVariance.r * NMRandom.Neg();
		startColor.g = e.startColor.g + e.startColorVariance.g * NMRandom.Neg();
		startColor.b = e.startColor.b + e.startColorVariance.b * NMRandom.Neg();
		startColor.a = e.startColor.a + e.startColorVariance.a * NMRandom.Neg();
		
		Color endColor = Color.black;
		endColor.r = e.finishColor.r + e.finishColorVariance.r * NMRandom.Neg();
		endColor.g = e.finishColor.g + e.finishColorVariance.g * NMRandom.Neg();
		endColor.b = e.finishColor.b + e.finishColorVariance.b * NMRandom.Neg();
		endColor.a = e.finishColor.a + e.finishColorVariance.a * NMRandom.Neg();

		p.color = startColor;
		p.colorStart = startColor;
		p.colorFinish = endColor;
		p.colorEaseMethod = e.colorEaseMethod;
		// With fadeParticlesIn the particle starts transparent and Update blends alpha toward 1
		// each frame; this alpha only multiplies the RGB color's alpha.
		p.alpha = e.fadeParticlesIn ? 0 : 1;

		// hsl
		p.hslProgress = e.hslProgress + e.hslProgressVariance * NMRandom.Neg();
		p.hslSpeed = e.hslSpeed + e.hslSpeedVariance * NMRandom.Neg();
		p.saturation = e.saturation + e.saturationVariance * NMRandom.Neg();
		p.lumination = e.lumination + e.luminationVariance * NMRandom.Neg();

		// rotation: either RotationTypes.PerSecond or RotationTypes.StartEnd
		float rotationStart = e.rotationStart + e.rotationStartVariance * NMRandom.Neg();
		float rotationEnd = e.rotationEnd + e.rotationEndVariance * NMRandom.Neg();

		p.rotation = rotationStart;
		p.rotationStart = rotationStart;
		p.rotationFinish = rotationEnd;
		p.rotationEaseMethod = e.rotationEaseMethod;
		
		// Update compares this count with maxParticles and lowers it when a particle dies; the
		// emitter is pooled only when the count reaches zero.
		e.particleCount++;

		return true;
	}

	public bool HasActiveEmitters ()
	{
		return _activeEmitters.Count > 0;
	}
	
	public ParticleEmitter AddParticleEmitter(string elementName, FContainer layer)
	{
		ParticleEmitter e = _emitterPool.GetObject();
		
		e.active = true;
		e.element = Futile.atlasManager.GetElementWithName(elementName);
		e.layer = layer;
		e.shader = FShader.Basic;
		e.rotationType = RotationTypes.StartEnd;
		
		_activeEmitters.Add(e);

		return e;
	}

	public void KillEmitter (ParticleEmitter emitter)
	{
		emitter.active = false;
	}

	/// <summary>
	/// Forces every live particle to the end of its life and deactivates every emitter, then runs a
	/// zero-length Update that removes the particles at once. Inside Update the emitters are
	/// handled before the particles, so during that pass they still count live particles; they go
	/// back to the pool on the following Update.
	/// </summary>
	public void Flush ()
	{
		for (int i = 0; i < _particleCount; i++)
		{
			Particle p = _particles [i];
			p.timeLived = p.timeToLive;
		}

		foreach (ParticleEmitter pe in _activeEmitters)
		{
			pe.active = false;
		}
		
		Update (0.0f, 0.0f, 0.0f);
	}
	
	/// <summary>
	/// Emitters are processed first and spawn using time, then particles are advanced. offsetX and
	/// offsetY only shift the drawn x and y, not the simulated position.
	/// </summary>
	public void Update(float time, float offsetX = 0.0f, float offsetY = 0.0f)
	{
		// update and destroy emitters
		for (int i = _activeEmitters.Count - 1; i >= 0; i--)
		{
			ParticleEmitter e = _activeEmitters[i];
			
			if (e.active)
			{
				// create particles
				if (e.emissionRate != 0)
				{
					// emitCounter gathers time, and one particle is emitted per 1/emissionRate
					// seconds with the remainder kept. For example, an emissionRate of 20 gives a
					// rate of 0.05, so a 0.12 frame emits two particles and leaves 0.02. A
					// duration of -1 never ends the emitter, and duration is only checked while
					// emissionRate is nonzero.
					float rate = 1.0f / e.emissionRate;
					e.emitCounter += time;
					
					while (e.particleCount < e.maxParticles && e.emitCounter > rate)
					{
						AddParticle(e);
						e.emitCounter -= rate;
					}
			
					e.elapsedTime += time;
					
					if (e.duration != -1 && e.duration < e.elapsedTime)
					{
						e.active = false;
					}
				}
			}
			
			// An emitter leaves the list only once it is inactive and all its particles are gone,
			// because live particles still read its settings.
			if (e.active == false && e.particleCount <= 0)
			{
				_emitterPool.PutObject(e);
				_activeEmitters.Remove(e);
			}
		}

		int particleIndex = 0;

		// update particles
		while (particleIndex < _particleCount)
		{
			Particle p = _particles[particleIndex];
			ParticleEmitter pe = p.emitter;
			
			p.timeLived += time;
			// The cap keeps progress between 0 and 1.
			p.timeLived = Mathf.Min(p.timeLived, p.timeToLive);

			p.progress = p.timeLived / p.timeToLive;
			
			// handle movement for all particle types

			if (p.timeLived < p.timeToLive)
			{	
				switch(p.type)
				{
				// Radial particles orbit startPos: each second the angle advances by
				// radiansPerSecond and the radius shrinks by radiusDelta. Dropping below the
				// emitter's minRadius ends the particle's life, and it is removed on the next
				// Update.
				case ParticleTypes.Radial:
				{
					p.angle += p.radiansPerSecond * time;
					p.radius -= p.radiusDelta * time;
					
					Vector2 vCircular;
					vCircular.x = p.startPos.x - Mathf.Cos(p.angle) * p.radius;
					vCircular.y = p.startPos.y - Mathf.Sin(p.angle) * p.radius;

					p.position = vCircular;
			
					// kill particle if necessary (radius < minRadius)
					if (p.radius < pe.minRadius)
					{
						p.timeLived = p.timeToLive;
					}

					break;
				}
				
				case ParticleTypes.Linear:
				{
					// Linear particles ease from startPos to endPos as progress runs from 0 to 1.
					p.position.x = NMMath.Lerp_ease(p.startPos.x, p.endPos.x, p.progress, p.moveEaseMethod);
					p.position.y = NMMath.Lerp_ease(p.startPos.y, p.endPos.y, p.progress, p.moveEaseMethod);
					break;
				}
				
				case ParticleTypes.Gravity:
				{
					// gravity
					Vector2 vResult;
					
					// radial acceleration
					// only calculate radial vector if position is not (0,0)
					Vector2 vRadial;
					vRadial.x = 0;
					vRadial.y = 0;

					// vRadial is still zero here, so vPrevPos equals startPos. The position is
					// made relative to the spawn point so the radial vector points away from it,
					// and it is moved back after integration.
					Vector2 vPrevPos = p.startPos - vRadial;
					p.position = p.position - vPrevPos;
					
					if (p.position.x != 0 || p.position.y != 0)
					{
						vRadial = p.position.normalized;
					}

					Vector2 vTangential;
					vTangential.x = vRadial.x;
					vTangential.y = vRadial.y;
					
					vRadial *= p.radialAcceleration;
							
					// tangential acceleration
					float radialX = vTangential.x;
					vTangential.x = -vTangential.y;
					vTangential.y = radialX;

					vTangential *= p.tangentialAcceleration;
							
					// (gravity + radial + tangential) * dt
					vResult = (vRadial + vTangential + pe.gravity);
					vResult *= time;
					p.direction += vResult;
							
					vResult = p.direction * time;
					p.position += vResult;
					p.position += vPrevPos;

					break;
				}
				}

				p.alpha = NMMath.Merge(p.alpha, 1.0f, 10.0f * time);

				if (pe.colorTypes == ParticleColorTypes.RGB)
				{
					Color c;
					c.r = NMMath.Lerp_ease(p.colorStart.r, p.colorFinish.r, p.progress, p.colorEaseMethod);
					c.g = NMMath.Lerp_ease(p.colorStart.g, p.colorFinish.g, p.progress, p.colorEaseMethod);
					c.b = NMMath.Lerp_ease(p.colorStart.b, p.colorFinish.b, p.progress, p.colorEaseMethod);
					c.a = NMMath.Lerp_ease(p.colorStart.a, p.colorFinish.a, p.progress, p.colorEaseMethod) * p.alpha;
					p.color = c;
				}
				else // (ParticleColorTypes.HSL)
				{
					p.hslProgress += p.hslSpeed * time;
					p.color = RXColor.ColorFromHSL(p.hslProgress, p.saturation, p.lumination);
				}


				// scale
				p.scale = NMMath.Lerp_ease(p.particleSizeStart, p.particleSizeFinish, p.progress, p.particleSizeEaseMethod);

				// PerSecond spins by radiansPerSecond, the same value Radial uses for its orbit;
				// StartEnd eases between the two sampled rotations.
				if (pe.rotationType == RotationTypes.PerSecond)
				{
					p.rotation += p.radiansPerSecond * time;
				}
				else // (RotationTypes.StartEnd)
				{
					p.rotation = NMMath.Lerp_ease(p.rotationStart, p.rotationFinish, p.progress, p.rotationEaseMethod);
				}

				p.x = p.position.x - offsetX;
				p.y = p.position.y - offsetY;
				
				particleIndex++;
				
				continue;
			}
			else
			{
				// particleIndex is not advanced here, so the particle swapped in from the end is
				// processed in this same pass. For example, with 5 live particles and slot 1 dead,
				// slot 4 moves to slot 1 and the dead one becomes the first spare.
				p.RemoveFromContainer();
				
				// swap any dying particles to the very end (quicker loop processing while not handling dead particles)
				if (particleIndex != _particleCount - 1)
				{
					Particle swap = _particles[particleIndex];
					
					_particles[particleIndex] = _particles[_particleCount - 1];
			
					_particles[_particleCount - 1] = swap;
				}
				
				_particleCount--;

				// Lowering the emitter's count lets it spawn again, or be pooled once it is
				// inactive.
				pe.particleCount--;
			}
		}
	}
}
