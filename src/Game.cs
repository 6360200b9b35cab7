/*
 * Builds and runs one round: the building, background, hose, hydrant, fireman and helicopter, with
 * the view scaled so the building fits the screen. StartNewGame rebuilds the building and resets
 * every part, Intro may show a tutorial, and Launch moves to Playing. During play Update scrolls
 * the world by raising _offsetY and keeps the fireman in view. It also steers the hose end, checks
 * collisions, shakes the view and spawns water drops. Survivor saves arrive through the building's
 * event and can call in the helicopter.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game : FContainer {
	
	public delegate void GameSurvivorDelegate(Survivor survivor);
	public delegate void HelicopterDelegate();
	
	public event GameSurvivorDelegate SurvivorSaved;
	public event HelicopterDelegate HelicopterSummoned;
	
	private Background _background;
	private Building _building;
	private Hose _hose;
	private Fireman _fireman;
	private FSprite _fireHydrant;
	private Helicopter _helicopter;
	
	/// <summary>
	/// How far the world has scrolled; the building and hydrant sit at -_offsetY.
	/// </summary>
	private float _offsetY;
	/// <summary>
	/// Lowest scroll allowed, so the view never drops below street level.
	/// </summary>
	private float _startOffsetY;
	
	
	
	/// <summary>
	/// Automatic scroll rate, starting at 50 and rising 0.05 per second up to 100.
	/// </summary>
	private float _speed;
	
	private float _visibleWidth;
	private float _visibleHeight;
	
	public GameStates state;
	
	private float _hoseEndX;
	
	/// <summary>
	/// While positive, the whole game container is offset randomly by up to _shakeAmount.
	/// </summary>
	private float _shakeTime;
	private float _shakeAmount = 5;
	
	//debug stuff
	public List<FDrawingSprite> _debugs = new List<FDrawingSprite>();
	
	private Tutorial _tutorial;
	private bool _showTutorial;
	private float _tutorialDelay;
	private float _tutorialProgress;
	
	/// <summary>
	/// Countdown between water drops; the drops come from the pool and go back to it when obsolete.
	/// </summary>
	private float _dropTimer;
	
	private ObjectPool<Drop> _drops = new ObjectPool<Drop>(()=>{return new Drop();});
	
	/// <summary>
	/// Seconds since the round entered Game_Over.
	/// </summary>
	public float gameOverTime;
	
	public Game() {

		_building = new Building();
		_building.SavedSurvivor += HandleSavedSurvivor;
		AddChild(_building);
		
		var offsetX = 0f;
		
		// A building wider than the screen shrinks the whole game, e.g. 800 on a 640 screen gives
		// scale 0.8; otherwise the background gets a centring offset plus 10.
		if(_building.width > Futile.screen.width) {
			this.scale = Futile.screen.width / _building.width;
		}
		else if(_building.width <= Futile.screen.width) {
			offsetX = (Futile.screen.width - _building.width) * 0.5f + 10;
		}
		
		
		_background = new Background(offsetX);
		AddChild(_background);
		_background.MoveToBack();
		
		
		
		// Screen size in game units; at scale 0.8 a 480 high screen becomes 600.
		_visibleWidth = Futile.screen.width * (1/scale);
        _visibleHeight = Futile.screen.height * (1/scale);
		
		_building.visibleHeight = _visibleHeight;
		
		_hose = new Hose();
		AddChild(_hose);
		
		_fireHydrant = new FSprite("Fire_Hydrant");
		_fireHydrant.anchorY = 0;
		_fireHydrant.y = -30;
		AddChild(_fireHydrant);
		
		_fireman = new Fireman();
		AddChild(_fireman);
		
		// Created and added here, but StartNewGame takes it off stage until it is summoned.
		_helicopter = new Helicopter(scale);
		AddChild(_helicopter);
		
		StartNewGame();
		
	}
	
	void HandleSavedSurvivor (float x, float y, Survivor survivor)
	{
		
		if(SurvivorSaved != null)
			SurvivorSaved(survivor);
		
		// Summons only when enough saves have built up and the helicopter is idle; the count then
		// resets and the threshold grows by Defines.SAVES_PER_HELICOPTER_INC.
		if(Stats.instance.peopleSavedForHelicopter >= Stats.instance.peopleSavedForHelicopterNeeded && _helicopter.state == HelicopterStates.Idle) {
			AddChild(_helicopter);
			_helicopter.Reset();
			_helicopter.Go();
			
			if(HelicopterSummoned != null)
				HelicopterSummoned();
			
			
			Stats.instance.peopleSavedForHelicopter = 0;
			Stats.instance.peopleSavedForHelicopterNeeded += Defines.SAVES_PER_HELICOPTER_INC;
			Stats.instance.helicoptersGame++;
			Stats.instance.helicoptersTotal++;
			Stats.instance.Save();
			
		}
		
	}
	
	public void StartNewGame() {

		
		Stats.instance.ResetForNewGame();
		
		
		
		var offsetY = _visibleHeight * 0.5f + 1;
		
		// The first game of a session always uses style 0; later ones pick one with
		// NMRandom.Int(4).
		var subType = Stats.instance.scoreSessionRecord == 0 ? 0 : NMRandom.Int(4);
		
		_background.Reset(subType);
		_building.Reset(subType);
		
		_building.AddLayer(LayerTypes.Road, subType);
		_building.AddLayer(LayerTypes.Pavement, subType);
		_building.AddLayer(LayerTypes.Entrance, subType);
		
		// Stacks brick layers until the building's top reaches the visible height.
		while(_building.topY < _visibleHeight) {
			_building.AddLayer(LayerTypes.Brick, subType);
		}
		
		
		_offsetY = offsetY;
		_startOffsetY = _offsetY;
		
		_building.y = -_offsetY;
		_fireHydrant.y = -_offsetY + _building.roadHeight;

		// Side walls at 0.525 of the brick layer width either side, ceiling at the top of the
		// view, floor at mid-pavement.
		_fireman.Reset(
			-_building.brickLayerWidth * 0.525f, 
			_building.brickLayerWidth * 0.525f, 
			_visibleHeight * 0.5f, 
			-_offsetY + _building.roadHeight + _building.pavementHeight * 0.5f
			);
		
		
		_helicopter.Reset();
		_helicopter.RemoveFromContainer();
		
		_hoseEndX = 150;
		_speed = 50;
		
		
		state = GameStates.Idle;
		
		_shakeTime = 0;
		_shakeAmount = 4;
		
		gameOverTime = 0;
		
	}
	
	public void Intro() {

		if(_tutorial != null) {
			_tutorial.RemoveFromContainer();
			_tutorial = null;
		}
		
		
		// Shown only while the best score is under 20 or fewer than 5 people have been saved. It
		// switches to the text variant after a game with large movement, and to Save_People when
		// the score is reached but saves are not.
		if(
			Stats.instance.scoreRecord < 20 ||
			Stats.instance.peopleSavedTotal < 5
		) {
			
			
			TutorialTypes tutType = TutorialTypes.Normal;
			
			
			// Check if player has moved a lot in past
			if (Stats.instance.maxMovementPreviousGame > Futile.screen.halfWidth * 0.5f) {
				tutType = TutorialTypes.Normal_With_Text;
			}
			
			
			if (Stats.instance.scoreRecord >= 20 && Stats.instance.peopleSavedTotal < 5) {
				tutType = TutorialTypes.Save_People;
			}
			
			
			_tutorial = new Tutorial(tutType);
			// Placed near the top of the screen at scale 0 so Update can pop it in.
			_tutorial.y = Futile.screen.halfHeight - _tutorial.height * 0.5f - Defines.GUI_SPACING * 4;
			_tutorial.scale = 0;
			_showTutorial = true;
			_tutorialDelay = 0.5f;
			_tutorialProgress = 0;
			AddChild(_tutorial);
		}
		
		
	}
	
	public Helicopter helicopter {
		get {return _helicopter;}
	}
	
	public Building building {
		get {return _building;}
	}
	
	public Fireman fireman {
		get {return _fireman;}
	}
	
	public Hose hose {
		get {return _hose;}
	}
	
	public void Launch() {
		_fireman.Launch();
		
		_hose.SetMode(HoseModes.Empty);
		state = GameStates.Playing;
	}
	
	public void StopGame() {
	}
	
	public void Update(float time) {

		
		// Update the background
		_background.Update(time);
		// Background scrolls at 0.35 of the world for parallax.
		_background.offsetY = -_offsetY * 0.35f;
		
		if(_showTutorial) {
			// After a half-second delay the tutorial pops in over 0.2 s.
			if(_tutorialDelay > 0) _tutorialDelay -= time;
			else if(_tutorialProgress < 1) {
				
				_tutorialProgress += time * 5;
				_tutorialProgress = Mathf.Clamp01(_tutorialProgress);

				_tutorial.scale = NMMath.Lerp_clamp_ease(0, 1, _tutorialProgress, EaseMethods.easeMethodOutBack);
				
			}
		}
		
		
		if(state == GameStates.Playing && _tutorial != null) {
			
			_showTutorial = false;
			
			// Once play starts the pop-in stops; after the first point it shrinks away over 0.2 s
			// and is removed.
			if(_tutorialProgress > 0 && Stats.instance.scoreGame >= 1) {
				
				_tutorialProgress -= time * 5;
				_tutorialProgress = Mathf.Clamp01(_tutorialProgress);
				
				_tutorial.scale = NMMath.Lerp_clamp_ease(0, 1, _tutorialProgress, EaseMethods.easeMethodOutBack);
				
				if(_tutorialProgress <= 0) {
					_tutorial.RemoveFromContainer();
				}
			}
			
			
		}
		



		
		if(state == GameStates.Playing) {

			// move the building so the fireman is visible...
			_offsetY += _speed * time;
			
			// if the fireman starts scaping off the screen, move the bulding down...
			if(this._fireman.y > 25) {
				// The fireman is held at y 25 and any rise above that scrolls the world instead.
				_offsetY += this._fireman.y - 25;
				this._fireman.y = 25;
			}
				
			
			// if the fireman is on ground level, don't scrow past startOffsetY or you'll dig underground...
			var floorMargin = _building.brickLayerHeight;
			// When falling near the floor, the world scrolls back down to keep him one brick layer
			// above it. At the start offset scrolling stops and he keeps falling.
			if(_fireman.y < _fireman.bottomY + floorMargin && _fireman.velocityY < 0) {
				var offsetDistanceY = Mathf.Abs(_fireman.bottomY + floorMargin - _fireman.y);
				
				_offsetY -= offsetDistanceY;
				if(_offsetY < _startOffsetY) {
					_offsetY = _startOffsetY;
				}
				else {
					_fireman.y = _fireman.bottomY + floorMargin;
				}
			}
				
			
			
			// update building etc
			_building.y = -_offsetY;
			_fireHydrant.y = -_offsetY + _building.roadHeight;
			
			// Small ramp: about 1000 seconds of play to go from 50 to 100.
			_speed += 0.05f * time;
			_speed = Mathf.Min(_speed, 100);
			
		}
		
		
		// The fireman's floor clamp applies only when the view is at street level.
		_fireman.Update(time, (_offsetY <= _startOffsetY));
		
		_helicopter.Update(time);
		
		// A flying helicopter keeps a light shake going and lets the building test it for
		// collisions; at game over its sounds are stopped.
		if(_helicopter.state == HelicopterStates.Flying) {
			_shakeTime = 0.1f;
			_shakeAmount = 1;

			
			_building.CheckCollisions(_helicopter);
			
			if(state == GameStates.Game_Over) {
				_helicopter.Kill();
			}
		}
		else if(_helicopter.state == HelicopterStates.Done) {
			// Done returns it to Idle off stage so it can be summoned again.
			_helicopter.RemoveFromContainer();
			_helicopter.Reset();
		}
		
		
		
		
		
		// Hose end target: by default x 150, 0.6 view heights below the fireman. Once scrolled
		// past the pavement it follows half his x, and while the hydrant is visible it sits just
		// beside it.
		var hydrantMinY=-_visibleHeight*0.6f;
		
		var destX =  150f;
		var destY =  this._fireman.y - _visibleHeight * 0.6f;
				
		if(state == GameStates.Playing && _offsetY > _visibleHeight * 0.5f + _building.pavementHeight) {
			destX = this._fireman.x * 0.5f;
		}

		if(_fireHydrant.y > hydrantMinY) {
			destX = _fireHydrant.x + 70;
			this._hoseEndX = destX;
			destY = _fireHydrant.y + 20;
		}
		
		
		
		// This is so the hose (end by firehydrant) is going out the right way when the game start.
		if(_hose.mode == HoseModes.None) {
			this._hoseEndX = destX;
		}
		else {
			// Once the hose is in use, its end eases toward the target rather than jumping.
			this._hoseEndX = NMMath.Merge(_hoseEndX, destX, 50 * time);
		}
		
		
		
		var pos = _fireman.GetPosition();
		// Shifts the hose attachment 28 units right while he stands idle.
		pos.x +=  (this._fireman.state == FiremanStates.Idle) ? 28 : 0;

		_hose.SetFiremanPosition(
			pos,
			new Vector2(this._hoseEndX, destY),
			_fireman.velocityY);
		
		_hose.Update(time);
		
		
		// Update the building
		_building.Update(time);
		
		
		// Check building survivors if fireman is out on screen
		if(state!=GameStates.Game_Over && _building.CheckCollisions(_fireman)) {
			
			// Hitting the building ends the round with a strong shake; the check is skipped once
			// over.
			_shakeTime = 0.35f;
			_shakeAmount = 5;

			this.state = GameStates.Game_Over;
		}
			
		
		_building.CheckMaxReachedLayer(_fireman);
		
		
		if(_shakeTime > 0) {
			_shakeTime -= time;
			// New random offset every frame while the shake lasts.
			this.x = NMRandom.Range(-_shakeAmount, _shakeAmount);
			this.y = NMRandom.Range(-_shakeAmount, _shakeAmount);
		}
		else {
			this.x = 0;
			this.y = 0;
		}
		
		
		
		
		// Drops exist only at high quality: one every 0.025 s during play at jetDropPos. Existing
		// drops keep updating until obsolete, then return to the pool.
		if(Settings.instance.qualityLevel == QualityLevel.High) {
			
			if(state == GameStates.Playing) {
				_dropTimer -= time;
				if(_dropTimer <= 0) {

					var drop = _drops.GetObject();
					drop.Reset(_fireman.jetDropPos.x, _fireman.jetDropPos.y);
					
					AddChild(drop);
					
					
					_dropTimer = 0.025f;
				}
			}
				
			
			for(int i = _drops.objects.Count -1; i>=0; i--) {
				var drop = _drops.objects[i];
				drop.Update(time);
				if(drop.obsolete) {
					drop.RemoveFromContainer();
					_drops.PutObject(drop);
				}
			}
			
		}
		
		
		
		if(state == GameStates.Game_Over) {
			gameOverTime += time;
		}
		
		
	}
	
}

public enum GameStates
{
	Idle,
	Waiting,
	Playing,
	Game_Over
}
