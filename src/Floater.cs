/*
 * Animates a shadowed label that pops in, floats, then fades. Each Update moves it up 5 units per
 * second, cycles its hue from _progress, and steps a four-state machine. Reset rearms it for
 * reuse; delay postpones the pop-in and lifeTime sets how long it floats.
 */
using UnityEngine;

public class Floater : FLabelShadow {
	
	private FloaterStates _state;
	
	private float _progress;
	
	public float baseScale;
	public float delay;
	public float lifeTime;
	
	public FloaterTypes type;
	
	public Floater() : base("Font", "+1") {
		
		shadowAlpha = 0.3f;
		shadowOffsetX = 2;
		shadowOffsetY = -2;
		
		Reset();
		
	}
	
	public void Reset() {
		
		_progress = 0;
		baseScale = 1;
		scale = 0;
		alpha = 1;
		
		delay = 0;
		lifeTime = 5;
		
		_state = FloaterStates.Appearing;
		
	}
	
	/// <summary>
	/// In Appearing it zeroes lifeTime so Floating ends on its first update; in Floating it starts
	/// fading at once; other states are unchanged.
	/// </summary>
	public void Kill() {

		switch(_state) {
		case FloaterStates.Appearing:
			lifeTime = 0;
			break;
		case FloaterStates.Floating:
			_state = FloaterStates.Disappearing;
			_progress = 0;
			break;
		}
		
		
	}
	
	public FloaterStates state {
		get {return _state;}
	}
	
	public float progress {
		get {return _progress;}
	}
	
	public void Update(float time) {
		
		y += time * 5f;
		
		// Hue runs through the full wheel twice per unit of progress.
		color = RXColor.ColorFromHSL(RXMath.Mod(_progress*2f, 1f), 0.7f, 0.6f);
		
		switch(_state) {

		case FloaterStates.Appearing:
			if(delay > 0) {
				delay -= time;
				break;
			}
			
			_progress += time;
			// Elastic pop-in over one second of progress, scaled by baseScale.
			scale = baseScale * NMMath.EaseOutElastic(_progress);
			
			if(_progress >= 1) {
				_progress = 0;
				_state = FloaterStates.Floating;
			}
			break;
		case FloaterStates.Floating:
			
			_progress += time;
			
			if(_progress >= lifeTime) {
				_progress = 0;
				_state = FloaterStates.Disappearing;
			}
			
			break;
		case FloaterStates.Disappearing:
			// Fades out over a quarter second while the scale shrinks 6 per second, clamped at
			// zero.
			_progress += time * 4f;
			alpha = 1 - _progress;
			
			scale -= time * 6;
			scale = Mathf.Clamp01(scale);
			
			if(_progress >= 1) {
				_progress = 0;
				_state = FloaterStates.Done;
			}
			break;
		case FloaterStates.Done:
			break;
		}
		
		

	}
	
}

public enum FloaterStates
{
	Appearing,
	Floating,
	Disappearing,
	Done
}

public enum FloaterTypes
{
	Building,
	Survivor
}
