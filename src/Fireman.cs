/*
 * Drives the player character: layered sprites for the body, nozzle and water jet whose
 * visibility, position and rotation follow a three-state machine. Game calls Reset with the play
 * bounds, Launch to start flying, Update every frame with a flag that enables the floor clamp, and
 * Burn on a fatal hit. While Flying, Update turns the touched flag into vertical velocity, bounces
 * off the side walls, and calls UpdateJet. UpdateJet animates the jet and fills jetRects,
 * jetSplashPos and jetDropPos for other code to read. Both places that start the jet sound check
 * _playingSound first, so it is not restarted while already playing.
 */
using UnityEngine;

public class Fireman : FContainer {
	
	/// <summary>
	/// Puff emitter used by Burn; Update advances it in every state, so smoke keeps animating after
	/// the fireman burns.
	/// </summary>
	private Smoke _smoke;
	
	/// <summary>
	/// Holds the body sprites so they tilt and jitter as one, apart from the nozzle and jet
	/// containers.
	/// </summary>
	private FContainer _base;
	
	private FSprite _body_Idle;
	private FSprite _body_Shadow;
	private FSprite _body_Flying;
	/// <summary>
	/// Not added in the constructor; Burn adds it to _base and Reset removes it again.
	/// </summary>
	private FSprite _body_Burned;

	private FContainer _nozzleBase;
	private FSprite _nozzle_Shadow;
	private FSprite _nozzle;

	private FContainer _jetBase;
	private FWipeSprite _jet;
	private FSprite _splashStart;
	private FSprite _splashEnd;
	
	/// <summary>
	/// Visible jet length, 0 for none and 1 for full; UpdateJet eases it toward _jetLengthDest,
	/// which Update sets from touch and floor contact.
	/// </summary>
	private float _jetLength;
	private float _jetLengthDest;
	/// <summary>
	/// Keeps growing with time; only its remainder modulo one seventh drives the scroll.
	/// </summary>
	private float _jetProgress;
	/// <summary>
	/// Countdown until the splash sprites are given a new random scale.
	/// </summary>
	private float _jetTimer;
	
	
	
	private FiremanStates _state;

	/// <summary>
	/// Play-area bounds from Reset: side walls, ceiling and floor used for clamping in Update.
	/// </summary>
	private float _leftX;
	private float _rightX;
	private float _topY;
	private float _bottomY;

	/// <summary>
	/// Set from outside; while true and Flying the fireman thrusts upward and the jet target is
	/// full length.
	/// </summary>
	public bool touched;
	/// <summary>
	/// Previous frame's touched value, used to play the jump sound only on the frame a touch
	/// begins.
	/// </summary>
	private bool _oldTouched;
	
	public float _velocityX;
	public float _velocityY;
	public Vector2 io;
	
	/// <summary>
	/// Local box centred on the origin, a fifth of the flying sprite's width and half its height.
	/// </summary>
	public Rect hitRect;
	
	/// <summary>
	/// Boxes along the jet, rebuilt in UpdateJet every frame; their count is the array length, four
	/// here.
	/// </summary>
	public Rect[] jetRects = new Rect[4];
	/// <summary>
	/// Both points have x set to -10000 whenever the jet is below full length, which places them
	/// far outside the play area.
	/// </summary>
	public Vector2 jetSplashPos;
	public Vector2 jetDropPos;
	
	public bool doSounds = true;
	
	private bool _playingSound;
	
	public Fireman() : base() {
		
		_base = new FContainer();
		AddChild(_base);
		
		_body_Idle = new FSprite("Fireman_Idle");
		_base.AddChild(_body_Idle);

		_body_Shadow = new FSprite("Fireman_Flying");
		_body_Shadow.x = 0;
		_body_Shadow.y = -4;
		_body_Shadow.color = Color.black;
		_base.AddChild(_body_Shadow);
		
		_body_Flying = new FSprite("Fireman_Flying");
		_base.AddChild(_body_Flying);
		
		
		_body_Burned = new FSprite("Fireman_Burned");

		
		_nozzleBase = new FContainer();
		_nozzleBase.y = -10;
		AddChild(_nozzleBase);
		
		_nozzle_Shadow = new FSprite("Nozzle");
		_nozzle_Shadow.x = 2;
		_nozzle_Shadow.y = -16;
		_nozzle_Shadow.color = Color.black;
		_nozzleBase.AddChild(_nozzle_Shadow);
		
		_nozzle = new FSprite("Nozzle");
		_nozzle.y = -14;
		_nozzleBase.AddChild(_nozzle);
		
		
		
		_jetBase = new FContainer();
		_jetBase.y = -10;
		AddChild(_jetBase);

		_jet = new FWipeSprite("Jet");
		_jetBase.AddChild(_jet);

		_splashStart = new FSprite("Splash");
		_jetBase.AddChild(_splashStart);
		
		_splashEnd = new FSprite("Splash");
		_jetBase.AddChild(_splashEnd);
		
		
		
		
		// Example: a 50 by 60 flying sprite gives a box at (-5, -15) of size 10 by 30.
		hitRect = new Rect(
			-_body_Flying.width * 0.1f,
			-_body_Flying.height * 0.25f,
			_body_Flying.width * 0.2f,
			_body_Flying.height * 0.5f
		);

		_smoke = new Smoke(20);
		AddChild(_smoke);
		
	}
	
	public void Reset(float leftX, float rightX, float topY, float bottomY) {
		
		_leftX = leftX;
		_rightX = rightX;
		_topY = topY;
		_bottomY = bottomY;
		
		x = 0;
		// Puts the idle sprite's bottom edge 3.5 units below the floor line.
		y = _bottomY + _body_Idle.height * 0.5f - 3.5f;
		
		_body_Idle.alpha = 1;
		_body_Shadow.alpha = 0;
		_body_Flying.alpha = 0;
		
		_nozzle_Shadow.alpha = 0;
		_nozzle.alpha = 0;
		
		_jet.alpha = 0;
		_splashEnd.alpha = 0;
		_splashStart.alpha = 0;
		
		
		// Undoes Burn's AddChild so the burned body does not carry into the next round.
		_body_Burned.RemoveFromContainer();
		
		
		_velocityX = 0;
		_velocityY = 0;
		
		io.x = 0;
		io.y = 0;
		
		_base.rotation = 0;
		_nozzleBase.rotation = 0;
		_jetBase.rotation = 0;
		
		_state = FiremanStates.Idle;
		
		jetSplashPos.x = x;
		// Parks both points far below the play area until the jet reaches full length.
		jetSplashPos.y = -10000;
		
		jetDropPos.x = x;
		jetDropPos.y = -10000;
		
		_smoke.Reset();
		
	}
	
	public void Launch() {
		
		_body_Idle.alpha = 0;
		_body_Shadow.alpha = 0.2f;
		_body_Flying.alpha = 1;

		_nozzle_Shadow.alpha = 0.5f;
		_nozzle.alpha = 1;
		
		_jet.alpha = 1;
		// The jet starts at a quarter length, the largest length at which the end splash stays
		// hidden.
		_jetLength = 0.25f;
		_jetLengthDest = 0.25f;
		
		_velocityX = 100;
		_velocityY = 400;
		
		_state = FiremanStates.Flying;
		
		// Guard against doubling the jet sound if it is already playing.
		if(!_playingSound && doSounds) {
			_playingSound = true;
			SoundPlayer.instance.PlaySound("Jet");
			SoundPlayer.instance.PlaySound("Jet_Start");
		}
		
	}
	
	public void Burn() {
		
		if(_playingSound) {
			_playingSound = false;
			SoundPlayer.instance.StopSound("Jet");
		}
		
		_body_Flying.alpha = 0;
		_base.AddChild(_body_Burned);

		_state = FiremanStates.Burned;
		
		// Twenty puffs scattered within ±15 horizontally and ±30 vertically of the fireman.
		var smokeElement = Futile.atlasManager.GetElementWithName("Smoke");
		for(int i = 0; i < 20; i++) {
			 _smoke.AddSmoke(NMRandom.Range(-15, 15), NMRandom.Range(-30, 30), 1.2566371f, smokeElement, Color.white);
		}
		 
		
	}
	
	/// <summary>
	/// Eases _jetLength toward its target, faster when growing (rate 25) than when shrinking (3.5).
	/// It then scrolls the wiped jet texture in sevenths and places both splashes. Last, it
	/// rebuilds jetRects along the jet's rotation and publishes the drop and splash points once the
	/// jet is full.
	/// </summary>
	private void UpdateJet(float time) {
		
		var stepFraction = 1f / 7f;
		
		if(_jetLength < _jetLengthDest) {
			_jetLength = NMMath.Merge(_jetLength, _jetLengthDest, 25 * time);
		}
		else if(_jetLength > _jetLengthDest) {
			_jetLength = NMMath.Merge(_jetLength, _jetLengthDest, 3.5f * time);
		}
		
		_jetProgress += time * 2.5f;
		
		// Phase within one seventh. For example, with _jetLength 1 and phase 0.05 the wipe amounts
		// are 0.95 and 6/7 + 0.05 ≈ 0.91.
		var curJetProgress = RXMath.Mod(_jetProgress, stepFraction);
		_jet.wipeTopAmount = (1 - curJetProgress);
		_jet.wipeBottomAmount = _jetLength * 6 * stepFraction + curJetProgress;

		var step = _jet.height * stepFraction;
		
		// The first term equals -_jet.height * phase, so the sprite slides by the same fraction
		// the wipe window moves; the length term lowers it further as the jet grows.
		_jet.y = -step*RXMath.Mod(_jetProgress, stepFraction)*7 - _jetLength*_jet.height*6*stepFraction + _jet.height*stepFraction + 16;

		_splashStart.x = -1;
		_splashStart.y = -27.5f;
		_splashStart.alpha = _jetLength > 0 ? 1 : 0;

		_splashEnd.x = -1;
		_splashEnd.y = -step - _jetLength*_jet.height + 8;
		// The end splash appears only beyond the quarter length Launch starts with.
		_splashEnd.alpha = _jetLength > 0.25f ? 1 : 0;

		_jetTimer -= time;
		if(_jetTimer <= 0) {
			_splashStart.scale = NMRandom.Range(0.7f, 1f);
			_splashEnd.scale = NMRandom.Range(0.7f, 1f);
			// Re-randomising every 0.01 s makes both splashes flicker in size.
			_jetTimer = 0.01f;
		}
		
		

		Vector2 dir;
		// Sine for x and cosine for y, so a rotation of 0 points straight up along +y.
		var angle = NMMath.DegreesToRadians(_jetBase.rotation);
		dir.x = Mathf.Sin(angle);
		dir.y = Mathf.Cos(angle);
		
		
		var iterations = jetRects.Length;
		
		// Signed distance between the splashes in jet-local y, shortened by 20 and split into one
		// segment per rect.
		var length = _splashEnd.y - _splashStart.y - 20;
		var offsetLength = length / iterations;
		
		for(int i = 0; i < iterations; i++) {
			
			// Side grows from 20 toward 50 along the jet and scales with _jetLength; at full
			// length the four sides are 20, 27.5, 35 and 42.5.
			float width = NMMath.Lerp(20, 50, (float)i/(float)iterations) * _jetLength;
			float height = width;
			
			// Each square is centred (i+1) segments from the fireman along the jet direction.
			jetRects[i].Set(
				x - width * 0.5f + dir.x * offsetLength * (i+1),
				y - height * 0.5f + dir.y * offsetLength * (i+1),
				width, height);
			
		}
		
		if(_jetLength >= 1) {
			length = _splashEnd.y - _splashStart.y - 30;
			jetDropPos.x = x + dir.x * length;
			jetDropPos.y = y + dir.y * length;
		}
		else {
			jetDropPos.x = -10000;
		}
		
		if(_jetLength >= 1) {
			// The splash point is the centre of the farthest rect.
			var rect = jetRects[jetRects.Length-1];
			jetSplashPos.x = rect.x + rect.width * 0.5f;
			jetSplashPos.y = rect.y + rect.height * 0.5f;
		}
		else {
			jetSplashPos.x = -10000;
		}
		
		// Restarts the jet sound when the jet reappears after dying out, unless burned.
		if(!_playingSound && _jetLength > 0 && _state != FiremanStates.Burned && doSounds) {
			_playingSound = true;
			SoundPlayer.instance.PlaySound("Jet");
			SoundPlayer.instance.PlaySound("Jet_Start");
		}
		
		// Stops the sound as soon as the jet has fully retracted.
		if(_playingSound && _jetLength <= 0) {
			_playingSound = false;
			SoundPlayer.instance.StopSound("Jet");
		}
		
		
	}
	
	public float velocityY {
		get {return _velocityY;}
	}
	
	public float bottomY {
		get {return _bottomY;}
	}
	
	public Vector2 splash1Pos {
		get {return _splashStart.GetPosition();}
	}
	
	public Vector2 splash2Pos {
		get {return _splashEnd.GetPosition();}
	}
	
	public FiremanStates state {
		get {return _state;}
	}
	
	
	/// <summary>
	/// Smoke and the shadow offset update in every state; movement, jet and bounds checks run only
	/// while Flying. doBottomCheck lets the caller switch off the floor clamp.
	/// </summary>
	public void Update(float time, bool doBottomCheck) {
		
		_smoke.Update(time);
		
		switch(_state) {
		case FiremanStates.Idle:
			break;
		case FiremanStates.Flying:
			UpdateJet(time);
			
			if(this.touched) {
				
				// Thrust: a falling fireman snaps to 100 upward, otherwise he gains 250 per second
				// up to a cap of 250; from 200 at time 0.1 he reaches 225.
				if(_velocityY < 0)
					_velocityY = 100;
				else {
					_velocityY += 250 * time;
					_velocityY = Mathf.Min(_velocityY, 250f);
				}
				
				
				_jetLengthDest = 1;
			}
			else {
				// Gravity of 650 per second with no lower limit on velocity.
				_velocityY -= 650 * time;
				_jetLengthDest = 0;
			}
			
			x += _velocityX * time;
			y += _velocityY * time;

			// The nozzle tilts toward velocityX/4 degrees, for example 25 at velocityX 100.
			_nozzleBase.rotation = NMMath.Merge(_nozzleBase.rotation, _velocityX * 0.25f, 250 * time);
			
			
			// While thrusting, the jet wobbles up to 2 degrees around the nozzle angle.
			_jetBase.rotation = _nozzleBase.rotation + (this.touched ? NMRandom.Range(-2f, 2f) : 0f);
			
			
			_base.rotation = _velocityX * 0.025f;
			if(this.touched) {
				
				// One random offset of up to 1 unit shakes body and nozzle together; the nozzle
				// keeps its -10 base height.
				var dx = NMRandom.Range(-1f, 1f);
				var dy = NMRandom.Range(-1f, 1f);
				
				_base.x = dx;
				_base.y = dy;
				
				_nozzleBase.x = dx;
				_nozzleBase.y = -10 + dy;
				
				_jetBase.x = _nozzleBase.x;
				_jetBase.y = _nozzleBase.y;
			}
			else {
				_base.x = 0;
				_base.y = 0;
				
				_nozzleBase.x = 0;
				_nozzleBase.y = -10;
				
				_jetBase.x = _nozzleBase.x;
				_jetBase.y = _nozzleBase.y;
			}
			
			
			if(!_oldTouched && this.touched && doSounds) {
				SoundPlayer.instance.PlaySound("Jump");
			}
			_oldTouched = this.touched;
			

			// Walls sit 0.4 of the idle width from the centre; hitting one mirrors velocityX.
			if(x - _body_Idle.width * 0.4f < _leftX) {
				x = _leftX + _body_Idle.width * 0.4f;
				_velocityX *= -1;
				if(doSounds) SoundPlayer.instance.PlaySound("Bounce");
			}
			
			if(x + _body_Idle.width * 0.4f > _rightX) {
				x = _rightX - _body_Idle.width * 0.4f;
				_velocityX *= -1;
				if(doSounds) SoundPlayer.instance.PlaySound("Bounce");
			}

			// Ceiling clamp changes only position, not velocity.
			if(y + _body_Idle.height * 0.5f > _topY) {
				y = _topY - _body_Idle.height * 0.5f;
			}

			// On the floor he is pushed back up at 150 with a full-length jet.
			if(doBottomCheck && y < _bottomY) {
				y = _bottomY;
				_velocityY = 150;
				
				_jetLengthDest = 1;
			}
			break;
		case FiremanStates.Burned:
			break;
		}


		// Maps x from -halfWidth..halfWidth to 0..1, then the shadow from -4 to 4; x = 0 gives
		// ratio 0.5 and offset 0.
		var ratioX = 0.5f + x / (Futile.screen.halfWidth) * 0.5f;
		_body_Shadow.x = NMMath.Lerp(-4, 4, ratioX);
		
	}
	
}

public enum FiremanStates
{
	Idle,
	Flying,
	Burned
}
