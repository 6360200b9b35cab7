/*
 * A bird sits idle until scared, then flies off upward with a two-frame wing flap until it leaves
 * the screen. Reset picks a random look and returns the bird to Idle. Fly starts the flight only
 * from Idle and counts it in the stats. Update moves the bird and turns it to face its direction,
 * and callers read state to see when it is Done.
 */
using UnityEngine;

public class Bird : FContainer
{
	private FSprite _bird;
	private FSprite _bird_Flap_0;
	private FSprite _bird_Flap_1;
	
	private BirdStates _state;
	public Rect hitRect;
	private float _flapProgress;
	private float _baseY;
	private float _speedY;
	private float _dirX;
	
	private int _birdType;
	
	public Bird()
	{
		_bird = new FSprite("Bird_0");
		AddChild(_bird);
		
		_bird_Flap_0 = new FSprite("Bird_0_Flap_0");
		_bird_Flap_1 = new FSprite("Bird_0_Flap_1");

		// The hit area is centred on the bird and six times the size of the first sprite; Reset
		// does not recompute it when the look changes.
		hitRect = new Rect(-_bird.width*3.0f, -_bird.height*3.0f, _bird.width*6.0f, _bird.height*6.0f);
		Reset();
	}
	
	public void Reset()
	{
		_bird.isVisible = true;
		
		// The flap sprites are attached only while flying, and Fly re-adds them when needed.
		_bird_Flap_0.RemoveFromContainer();
		_bird_Flap_1.RemoveFromContainer();

		int newType = NMRandom.Int(4);
		// _birdType starts at 0, matching the "Bird_0" elements, so elements are swapped only when
		// the type really changes.
		if(newType != _birdType)
		{
			_bird.SetElementByName("Bird_"+newType);
			_bird_Flap_0.SetElementByName("Bird_"+newType+"_Flap_0");
			_bird_Flap_1.SetElementByName("Bird_"+newType+"_Flap_1");
			_birdType = newType;
		}
		
		_dirX = NMRandom.PlusMin();
		_state = BirdStates.Idle;
	}
	
	public void Fly(float dir)
	{
		if(_state == BirdStates.Idle)
		{
			_bird.isVisible = false;
			if(_bird_Flap_0.stage == null)
				AddChild(_bird_Flap_0);
			
			if(_bird_Flap_1.stage == null)
				AddChild(_bird_Flap_1);
			
			_flapProgress = 0.0f;
			_bird_Flap_0.isVisible = true;
			_bird_Flap_1.isVisible = false;
			
			_dirX = dir;
			_baseY = y;
			_speedY = NMRandom.Range(10.0f, 20.0f);
			
			Stats.instance.birdsScaredGame++;
			Stats.instance.birdsScaredTotal++;
			_state = BirdStates.Flying;
			SoundPlayer.instance.PlaySound("Bird", NMRandom.Range(1.0f, 1.2f), 1.0f);
		}
	}
	
	public void Update(float time)
	{
		// Eases scaleX toward _dirX so the bird turns to face its direction of travel.
		if(_dirX >= 1.0f && _scaleX < 1.0f)
		{
			scaleX = NMMath.Merge(scaleX, _dirX, 20.0f*time);
		}
		
		if(_dirX <= 0.0f && _scaleX > -1.0f)
		{
			scaleX = NMMath.Merge(_scaleX, _dirX, 20.0f*time);
		}
		
		switch(_state)
		{
			case BirdStates.Idle:
			{
				break;
			}
			case BirdStates.Flying:
			{
				x += 150.0f*_dirX*time;	
				// Climbs at _speedY per second plus up to one unit of random jitter each frame; y
				// then adds a small bob of up to 2 units.
				_baseY += _speedY*time + NMRandom.Range(-1.0f, 1.0f);
				y = _baseY + Mathf.Cos(_flapProgress*0.5f)*2.0f;
								
				_flapProgress += time*30.0f;
				
				// The wing frame comes from the sign of cos(_flapProgress); at 30 radians per
				// second, the frame changes about every 0.1 s.
				if(Mathf.Cos(_flapProgress) > 0.0f)
				{
					_bird_Flap_0.isVisible = false;
					_bird_Flap_1.isVisible = true;
				}
				else
				{
					_bird_Flap_0.isVisible = true;
					_bird_Flap_1.isVisible = false;
				}
				
				// The bird becomes Done only once it is wholly off the left or right edge, and it
				// stays Done until Reset.
				if(x - _bird.width*0.5f > Futile.screen.halfWidth || x + _bird.width*0.5f < -Futile.screen.halfWidth)
					_state = BirdStates.Done;

				break;
			}
			case BirdStates.Done:
			{
				break;
			}
		}
	}
	
	public BirdStates state
	{
		get
		{
			return _state;
		}
	}
}

public enum BirdStates
{
	Idle,
	Flying,
	Done
}
