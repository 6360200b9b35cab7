/*
 * A rising, swaying heart: after 0.3 s it sways ±10 around _baseX with a random phase and climbs
 * 25 units per second. It grows to 0.7 over half a second and shrinks from one second. At 1.5 s it
 * is marked obsolete for its owner to remove.
 */
using UnityEngine;

public class Heart : FSprite {
	
	private float _delay;
	private float _baseX;
	
	public bool obsolete;
	
	private float _lifeTime;
	
	private float _waggleOffset;
	
	
	public Heart() : base("Heart") {	
		
	}
	
	public void Reset(float baseX) {
		
		_baseX = baseX;
		
		_lifeTime = 0;
		
		obsolete = false;
		
		scale = 0;
		
		_delay = 0.3f;
		
		_waggleOffset = NMRandom.Float(NMMath.TWO_PI);
		
	}
	
	public void Update(float time) {
		
		if(_delay > 0) {
			_delay -= time;
		}
		else {
			
			_lifeTime += time;
			
			this.x = this._baseX + Mathf.Sin(_lifeTime*4 + _waggleOffset) * 10;
			this.y += 25 * time;
			
			if(_lifeTime < 0.5f) {
				
				var scaleTime = _lifeTime * 2;
				scale = NMMath.Lerp_ease(0, 0.7f, scaleTime, EaseMethods.easeMethodOutBack);
				
			}
			
			if(_lifeTime > 1) {
				var scaleTime = (_lifeTime - 1) * 2;
				scale = NMMath.Lerp_ease(0.7f, 0, Mathf.Clamp01(scaleTime), EaseMethods.easeMethodInBack);
				
				if(_lifeTime >= 1.5f) {
					obsolete = true;
				}
			}
			
		}
		
	}
	
}
