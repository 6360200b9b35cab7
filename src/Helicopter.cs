/*
 * Plays the helicopter bonus as a state machine. Go turns Idle into InBound, flying left across
 * the screen facing left. Past the left edge it flips, shows the water and container, and becomes
 * Flying, crossing right until off screen, then Done. MoveHelicopter alternates two frames every
 * call and bobs the sprite; Game resets it after Done.
 */
using UnityEngine;
using System.Collections.Generic;

public class Helicopter : FContainer {
	
	private HelicopterStates _state;
	
	private FSprite _helicopter;
	
	private static float _helicopterScale = 2f;
	
	
	private List<FAtlasElement> _frames = new List<FAtlasElement>();
	private int _frameCount;
	
	private float _waggle;
	
	private TiledSprite _water;
	
	private FSprite _container;
	
	/// <summary>
	/// Game scale, used to turn screen half-height into game units for the flying height.
	/// </summary>
	private float _gameScale;
	
	public Helicopter(float gameScale) : base() {
		
		_gameScale = gameScale;
		
		_frames.Add(Futile.atlasManager.GetElementWithName("Helicopter_0"));
		_frames.Add(Futile.atlasManager.GetElementWithName("Helicopter_1"));
		
		_helicopter = new FSprite(_frames[0]);
		_helicopter.color = Color.black;
		_helicopter.alpha = 0.35f;
		_helicopter.scale = _helicopterScale;
		AddChild(_helicopter);
		
		_water = new TiledSprite("Jet", 6, 5);
		AddChild(_water);
		
		_container = new FSprite("Helicopter_2");
		_container.y = Futile.screen.halfHeight - _container.height * 0.5f + 4;
		AddChild(_container);
		
		Reset();
	}
	
	public HelicopterStates state {
		get {return _state;}
	}
	
	public void Reset() {
	
		_helicopter.scaleX = -_helicopterScale;
		
		// Starts just beyond the right edge, with a margin of 0.6 of the sprite's width.
		x = Futile.screen.halfWidth + Mathf.Abs(_helicopter.width*0.6f);
		
		_water.alpha = 0;
		_container.alpha = 0;
		
		_state = HelicopterStates.Idle;
		

	}
	
	public void Go() {
		
		if(_state == HelicopterStates.Idle) {
			_helicopter.rotation = 10;
			_state = HelicopterStates.InBound;
			SoundPlayer.instance.PlaySound("Helicopter", 1, 1);
		}
		
	}
	
	/// <summary>
	/// Stops the helicopter sound, and the stream sound when Flying; state and position stay as
	/// they are.
	/// </summary>
	public void Kill() {
		SoundPlayer.instance.StopSound("Helicopter");
		if(_state == HelicopterStates.Flying) {
			SoundPlayer.instance.StopSound("Stream");
		}
	}
	
	private void MoveHelicopter(float time, float offsetX) {
		// The frame advances once per call, independent of elapsed time.
		_helicopter.element = _frames[_frameCount % _frames.Count];
		_frameCount++;
		
		x += offsetX * time;
		
		_waggle += 10*time;
		
		// InBound blends between two heights by t = 1 - (x + halfWidth)/width: 0 at the right
		// edge, 1 at the left. Flying pins it near the top of the visible game area. Both add a
		// cosine bob of ±5.
		if(_state == HelicopterStates.InBound)
			_helicopter.y = NMMath.Lerp(
				Futile.screen.halfHeight - _helicopter.height * 1.5f,
				Futile.screen.halfHeight - _helicopter.height * 0.5f - Defines.GUI_SPACING * 4,
				1 - (x + Futile.screen.halfWidth) / Futile.screen.width) + Mathf.Cos(_waggle) * 5;
		else
			_helicopter.y = (Futile.screen.halfHeight * (1/_gameScale)) - 
				(_container.height * 0.5f) + (_helicopter.height * 0.5f) - 10 +
				 Mathf.Cos(_waggle) * 5;
	}
	
	public void Update(float time) {
		switch(_state) {
		case HelicopterStates.Idle:
			break;
		case HelicopterStates.InBound:
			MoveHelicopter(time, -500);
			
			// Off the left edge the sprite flips to face right and the stream starts.
			if(x + Mathf.Abs(_helicopter.width)*0.6f < -Futile.screen.halfWidth) {
				_state = HelicopterStates.Flying;
				_helicopter.scaleX = _helicopterScale;
				_helicopter.rotation = 0;
				
				_water.alpha = 1;
				
				_container.alpha = 1;
				
				for(int i = 0; i < 5; i++) {
					SoundPlayer.instance.PlaySound("Stream", 1, 1);
				}
			}
				
			
			
			break;
		case HelicopterStates.Flying:
			MoveHelicopter(time, 350);
			
			_water.x = 10 + NMRandom.Range(-3, 3);
			// The water jitters ±3 sideways and ±50 vertically every frame.
			_water.y = NMRandom.Range(-50, 50);
			
			_container.x = 0;
			_container.y = _helicopter.y - _helicopter.height * 0.5f + _container.height * 0.5f + 2;
			
			// Once fully past the right edge it is Done and all its sounds stop.
			if(x - Mathf.Abs(_helicopter.width)*0.6f > Futile.screen.halfWidth) {
				_state = HelicopterStates.Done;
				SoundPlayer.instance.StopSound("Helicopter");
				SoundPlayer.instance.StopSound("Stream");
			}
	
			break;
		}
	}
	
}

public enum HelicopterStates
{
	None,
	Idle,
	InBound,
	Flying,
	Done
}
