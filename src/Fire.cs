/*
 * A flickering window fire: two flame sprites rescale randomly every 0.02 s, an optional shine
 * jitters, and smoke rises while it burns. Reset picks orange or blue art by fire type. Douse
 * starts a shrink lasting 0.5 s, and the state becomes Done only once all smoke particles are
 * free, so callers can wait on state.
 */
using UnityEngine;

public class Fire : FContainer
{
	private FSprite _shine;
	private float _shineX;
	private float _shineY;
	
	private Smoke _smoke;
	
	private FContainer _fireContainer;
	private FSprite _fire1;
	private FSprite _fire2;
	
	private float _timer1;
	private float _timer2;
	
	private FireStates _state;
	
	private float _progress;
	
	private FireTypes _fireType;
	
	private FAtlasElement _smokeElement;
	
	public Fire()
	{
		// The shine exists only at high quality, which is why every later use checks it for null.
		if(Settings.instance.qualityLevel == QualityLevel.High)
		{
			_shine = new FSprite("Shine");
			_shine.color = RXColor.GetColorFromHex(0xFBF53E);
			_shine.y = 20;
			AddChild(_shine);
			_shineX = _shine.x;
			_shineY = _shine.y;
		}
		
		_smoke = new Smoke(15);
		// Fifteen smoke particles, which are not overwritten when all are in use.
		_smoke.shouldNewParticlesOverwriteExistingParticles = false;
		AddChild(_smoke);
		
		_smokeElement = Futile.atlasManager.GetElementWithName("Smoke");

		_fireContainer = new FContainer();
		AddChild(_fireContainer);
		
		_fire1 = new FSprite("Fire_0");
		_fire1.anchorY = 0;
		_fireContainer.AddChild(_fire1);

		_fire2 = new FSprite("Fire_1");
		_fire2.anchorY = 0;
		_fireContainer.AddChild(_fire2);
		
		_fireType = FireTypes.Normal;
    }

	public void Reset(FireTypes fireType)
	{
		_fireContainer.scale = 1.0f;
		if(_shine != null)
		{
			_shine.alpha = 0.5f;
			_shine.scale = 0.8f;
		}

		_state = FireStates.Normal;
		_fireType = fireType;

		switch(_fireType)
		{
			case FireTypes.Normal:
				_fire1.SetElementByName("Fire_0");
				// Fire_0 is always the base, and the second sprite takes a variant numbered
				// NMRandom.Int(3) + 1.
				_fire2.SetElementByName("Fire_" + (NMRandom.Int(3) + 1));
				if(_shine != null)
        {
          _shine.color = RXColor.GetColorFromHex(0xFBF53E);
        }
				break;
			case FireTypes.Hot:
				_fire1.SetElementByName("Fire_Blue_0");
				_fire2.SetElementByName("Fire_Blue_" + (NMRandom.Int(3) + 1));
				if(_shine != null)
        {
          _shine.color = RXColor.GetColorFromHex(0x3C8AFA);
        }
				break;
		}
	}
	
	public void Douse()
	{
		_progress = 0;
		_state = FireStates.Dousing;
	}
	
	public void Update(float time)
	{
		if(_shine != null)
		{
			_shine.x = _shineX + NMRandom.Range(-2.0f, 2.0f);
			_shine.y = _shineY + NMRandom.Range(-2.0f, 2.0f);
		}

		_timer1 -= time;
		// Each flame rescales to between 0.7 and 1.1 every 0.02 s and may mirror horizontally.
		if(_timer1 <= 0)
		{
			_fire1.scale = NMRandom.Range(0.7f, 1.1f);
			if(NMRandom.PlusMin() < 0)
			{
				_fire1.scaleX *= -1;
			}
			_timer1 = 0.02f;
		}
		
		_timer2 -= time;
		if(_timer2 <= 0)
		{
			_fire2.scale = NMRandom.Range(0.7f, 1.1f);
			if(NMRandom.PlusMin() < 0)
			{
				_fire2.scaleX *= -1;
			}
			_timer2 = 0.02f;
		}
		
		switch(_state)
		{
			case FireStates.Normal:
            if (Settings.instance.qualityLevel == QualityLevel.High) 
            {
              _smoke.AddSmoke(NMRandom.Range(-5, 5), 10.0f, Mathf.PI * 0.4f, _smokeElement, Color.white);
            }
				break;
			case FireStates.Dousing:
            _progress += time * 2.0f;

            // Progress runs at 2 per second, so the flames shrink to nothing in 0.5 s while the
            // shine fades from 0.5 alpha.
            _fireContainer.scale = Mathf.Clamp01(1.0f - _progress);

            if (_shine != null)
            {
            	_shine.scale = NMMath.Lerp(0.8f, 0.5f, _progress);
            	_shine.alpha = 0.5f - _progress * 0.5f;
            }

            // Done waits until every smoke particle is free again, so smoke already emitted
            // finishes.
            if(_progress >= 1 && _smoke.availableParticleCount == _smoke.maxParticleCount)
            {
            	_progress = 0;
				_state = FireStates.Done;
          	}
				break;
			case FireStates.Done:
				//do nothing
				break;
		}
		
		// Smoke follows this container's alpha and keeps updating in every state.
		_smoke.alpha = this.alpha;
		_smoke.Update(time);
	}
	
    public FireTypes fireType
	{
		get
		{
			return _fireType;
		}
	}
	
	public FireStates state
	{
		get
		{
			return _state;
		}
	}
}

public enum FireStates
{
	Normal,
	Dousing,
	Done
}

public enum FireTypes
{
	Normal,
	Hot
}
