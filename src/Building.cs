/*
 * Generates and scrolls an endless tower. Layers stack upward from _topY, and each brick layer
 * gets five windows whose fires, survivors, coins and hot fires are drawn from per-column state
 * carried over from the previous row. Update recycles layers once they fall well below the view,
 * adds a brick layer when the top one enters it, and relights the lowest brick layers on a timer.
 * CheckCollisions and CheckMaxReachedLayer test the fireman and helicopter against windows, birds
 * and score markers, converting between building-local and outer y with this.y. Reset must run
 * before layers are added, because it empties the pools and restores the generator state.
 */
using UnityEngine;
using System.Collections.Generic;

public class Building : FContainer
{
	/// <summary>
	/// Layer number the climb counter starts from. maxReachedLayer returns to it on Reset, so
	/// layers numbered at or below it never score.
	/// </summary>
	public static int StartScoreAtLayer = 1;
	/// <summary>
	/// Column count of every brick layer. It sizes each per-column array below and bounds every
	/// window loop.
	/// </summary>
	private const int _nrOfWindowsPerLayer = 5;
	
	/// <summary>
	/// Each pool pairs with an active list: objects taken with GetObject are tracked in the list
	/// and are removed from it when handed back with PutObject.
	/// </summary>
	private ObjectPool<Layer> _layers = new ObjectPool<Layer>(() => {return new Layer();}, 15);
	private List<Layer> _activeLayers = new List<Layer>();
	
	private ObjectPool<Window> _windows = new ObjectPool<Window>(() => {return new Window();}, 60);
	private List<Window> _activeWindows = new List<Window>();
	
	private ObjectPool<ScoreMarker> _scoreMarkers = new ObjectPool<ScoreMarker>(() => { return new ScoreMarker(); }, 3);
	private List<ScoreMarker> _activeScoreMarkers = new List<ScoreMarker>();
	
	private FContainer _layerContainer;
	private FContainer _windowContainer;
	
	private Water _water;
	
	private FContainer _topContainer;
	
	private int _totalHeight;
	private int _topY;
	
	private int _glassSpacing;
	private int _glassStartX;
	
	public float visibleHeight;
	
	public Smoke _smoke;
	
	public float roadHeight;
	public float pavementHeight;
	public float entranceHeight;
	
	public float brickLayerWidth;
	public float brickLayerHeight;
	
	private int _nrOfCreatedLayers;
	public int maxReachedLayer = StartScoreAtLayer;
	
	private float _fireChance;
	/// <summary>
	/// Consecutive burning rows per column. A column stops being drawn as burning once this reaches
	/// 3.
	/// </summary>
	private int[] _fireColumnStreakCount = new int[_nrOfWindowsPerLayer];
	
	/// <summary>
	/// Fire count of the last generated row. NewFiresAreValid uses it to forbid an empty row after
	/// an empty row, and more than two fires after a row of four or more.
	/// </summary>
	private int _prevFireLineCount = 0;
	/// <summary>
	/// Consecutive rows with at least one fire. Above 10, a row may be forced empty.
	/// </summary>
	private int _noEmptyLineStreak = 0;
	
	/// <summary>
	/// _newFires is the row being generated and _oldFires is the row directly below it.
	/// </summary>
	private bool[] _newFires = new bool[_nrOfWindowsPerLayer];
	private bool[] _oldFires = new bool[_nrOfWindowsPerLayer];
	
	/// <summary>
	/// Column kept free of fire in the generated row. It steps once per layer in _currentPathDir
	/// and bounces at the edges.
	/// </summary>
	private int _currentPathColumn;
	private int _currentPathDir;
	
	/// <summary>
	/// Which columns of the last brick row hold a survivor. A new fire may not sit directly above
	/// one.
	/// </summary>
	private bool[] _oldSurvivors = new bool[_nrOfWindowsPerLayer];
	/// <summary>
	/// Percent chance that a burning window holds a survivor. It grows by one for each window
	/// without a survivor and drops to zero once one is placed.
	/// </summary>
	private int _survivorChance = 10;
	
	public delegate void BuildingSurvivorHandler(float x, float y, Survivor survivor);
	public event BuildingSurvivorHandler SavedSurvivor;
	
	private ObjectPool<Survivor> _survivors = new ObjectPool<Survivor>(()=> { return new Survivor(); }, 10);
	private ObjectPool<Bird> _birds = new ObjectPool<Bird>(()=> { return new Bird(); }, 2);
	private ObjectPool<Coin> _coins = new ObjectPool<Coin>(()=> { return new Coin(); }, 3);
	private ObjectPool<Floater> _floaters = new ObjectPool<Floater>(()=> { return new Floater(); }, 5);
	private ObjectPool<Heart> _hearts = new ObjectPool<Heart>(()=> { return new Heart(); }, 1);
	
	private float _lastScoreTime;
	private float _scorePitch;
	private float _scoreVolume;
	
	private float _relightTimer;
	
	/// <summary>
	/// Number of scores made within 0.5 s of each other in CheckMaxReachedLayer, compared against
	/// the combo record.
	/// </summary>
	private int _comboCount = 1;
	
	private int _subType;
	
	//TEMP tree sprites
	private FSprite _tree1;
	private FSprite _tree2;
	
	/// <summary>
	/// Coin draw, filled in the constructor with one true entry and ten false entries.
	/// </summary>
	private ShuffleBag<bool> _shuffleBagMedals;
	
	private ParticleSystems _particleSystem;
	
	/// <summary>
	/// Takes layer sizes from the atlas source rects. Containers are added in order: layers,
	/// windows, water, then the top container that receives fires, survivors, birds, hearts and
	/// floaters.
	/// </summary>
	public Building()
	{	
		_glassSpacing = 50;
		// Five windows spaced 50 apart, starting at -100, sit at x -100, -50, 0, 50 and 100,
		// centred on the building.
		_glassStartX = -_glassSpacing * 2;
		
		FAtlasElement roadElement = Futile.atlasManager.GetElementWithName("Building_Road");
		roadHeight = roadElement.sourceRect.height;
		
		FAtlasElement pavementElement = Futile.atlasManager.GetElementWithName("Building_Pavement_0");
		pavementHeight = pavementElement.sourceRect.height;
		
		FAtlasElement entranceElement = Futile.atlasManager.GetElementWithName("Building_Entrance_0");
		entranceHeight = entranceElement.sourceRect.height;
		
		FAtlasElement brickElement = Futile.atlasManager.GetElementWithName("Building_Brick_0");
		brickLayerWidth = brickElement.sourceRect.width;
		brickLayerHeight = brickElement.sourceRect.height;
		
		//TEMP tree sprites
		_tree1 = new FSprite("Tree_0");
		_tree1.anchorY = 0.0f;
		_tree2 = new FSprite("Tree_0");
		_tree2.anchorY = 0.0f;
		
		AddChild(_layerContainer = new FContainer());
		AddChild(_windowContainer = new FContainer());
		
		_water = new Water(-brickLayerWidth * 0.5f, brickLayerWidth * 0.5f, pavementHeight);
		AddChild(_water);
		
		AddChild(_topContainer = new FContainer());
		
		_shuffleBagMedals = new ShuffleBag<bool>();
		_shuffleBagMedals.Add(true, 1);
		_shuffleBagMedals.Add(false, 10);
		
		_particleSystem = new ParticleSystems(128, 8);
	}
	
	/// <summary>
	/// Returns every active layer, window, floater, heart and score marker to its pool and restores
	/// the generator state, so the next AddLayer starts a fresh building of subType.
	/// </summary>
	public void Reset(int subType)
	{
		_subType = subType;
		
		// Trees are detached before they are re-skinned. AddLayer reattaches them to the entrance
		// layer.
		_tree1.RemoveFromContainer();
		_tree2.RemoveFromContainer();
		
		_tree1.SetElementByName("Tree_" + subType);
		_tree2.SetElementByName("Tree_" + subType);
		
		//clear layers
		while(_activeLayers.Count != 0)
		{
			Layer layer = _activeLayers[0];
			layer.scoreMarker = null;
			
			RemoveBird(layer);
			
			layer.windows.Clear();
			layer.RemoveFromContainer();
			_layers.PutObject(layer);
			_activeLayers.Remove(layer);
		}
		
		while(_activeWindows.Count != 0)
		{
			Window window = _activeWindows[0];
			// Survivors and coins go back to their own pools before the window releases them.
			if(window.survivor != null)
			{
				_survivors.PutObject(window.survivor);
				window.RemoveSurvivor();
			}
			if(window.coin != null)
			{
				_coins.PutObject(window.coin);
				window.RemoveCoin();
			}
			window.Reset(subType);
			window.layer = null;
			window.RemoveFromContainer();
			_windows.PutObject(window);
			_activeWindows.Remove(window);
		}
		
		// These loops end only because PutObject removes the item from objects, which here lists
		// the pieces in use.
		while(_floaters.objects.Count != 0)
		{
			Floater floater = _floaters.objects[0];
			floater.RemoveFromContainer();
			_floaters.PutObject(floater);
		}
		
		while(_hearts.objects.Count != 0)
		{
			Heart heart = _hearts.objects[0];
			heart.RemoveFromContainer();
			_hearts.PutObject(heart);
		}
		
		while(_activeScoreMarkers.Count != 0)
		{
			ScoreMarker scoreMarker = _activeScoreMarkers[0];
			scoreMarker.RemoveFromContainer();
			_activeScoreMarkers.Remove(scoreMarker);
			_scoreMarkers.PutObject(scoreMarker);
		}
		
		_water.Reset();
		
		_totalHeight = 0;
		_topY = 0;
		_nrOfCreatedLayers = 0;
		maxReachedLayer = StartScoreAtLayer;
		_noEmptyLineStreak = 0;
		_fireChance = 0;
		_currentPathColumn = 0;
		_currentPathDir = 1;
		_survivorChance = 10;
		
		_comboCount = 1;

		for(int i = 0; i < _nrOfWindowsPerLayer; i++)
		{
			_fireColumnStreakCount[i] = 0;
			_newFires[i] = false;
			_oldFires[i] = false;
			_oldSurvivors[i] = false;
		}
	}
	
	/// <summary>
	/// First kills every Building floater, so an older score popup gives way to the new one.
	/// Update(0) applies the initial state before the floater is added to the top container.
	/// </summary>
	private void AddFloater(float x, float y, FloaterTypes type, int score)
	{
		//kill other floaters
		for(int i = _floaters.objects.Count-1; i >= 0; i--)
		{
			Floater floater = _floaters.objects[i];
			if(floater.type == FloaterTypes.Building)
			{
				floater.Kill();
			}
		}
		
		Floater f = _floaters.GetObject();
		f.Reset();
		
		f.x = x;
		f.y = y;
		f.type = type;
		f.text = "+" + score;
		
		if(type == FloaterTypes.Survivor)
		{
			f.delay = 0.25f;
			f.lifeTime = 0.75f;
		}
		
		f.Update(0.0f);
		
		_topContainer.AddChild(f);
	}
	
	private void AddHeart(float x, float y)
	{
		Heart h = _hearts.GetObject();
		h.Reset(x);
		
		h.x = x;
		h.y = y;
		
		_topContainer.AddChild(h);
	}
	
	private int CountNewFires()
	{
		int count = 0;
		for(int i = 0; i < _nrOfWindowsPerLayer; i++)
		{
			if(_newFires[i])
			{
				count++;
			}
		}
		return count;
	}
	
	/// <summary>
	/// Accepts a drawn row only if it meets every condition: the path column stays clear, at least
	/// one window stays unlit, a row after an empty row has a fire, a row after four or more fires
	/// has at most two, no fire sits above a survivor, and a diagonal gap exists.
	/// </summary>
	private bool NewFiresAreValid()
	{
		int count = CountNewFires();
		// Each rule below rejects the drawn row. During the first four layers, column 4 never
		// burns.
		if(_nrOfCreatedLayers < 5 && _newFires[4])
		{
			return false;
		}
		if(_newFires[_currentPathColumn])
		{
			return false;
		}
		if(count >= _nrOfWindowsPerLayer)
		{
			return false;
		}
		if(_prevFireLineCount == 0 && count <= 0)
		{
			return false;
		}
		if(_prevFireLineCount >= 4 && count > 2)
		{
			return false;
		}
		for(int i = 0; i < _nrOfWindowsPerLayer; i++)
		{
			if(_newFires[i] && _oldSurvivors[i])
			{
				return false;
			}
		}
		// A bridge is a pair of neighbouring columns where one is clear in the new row and the
		// other is clear in the old row, for example new column 1 clear with old column 2 clear.
		bool hasSingleBridge = false;
		for(int i = 0; i < 4; i++)
		{
			if(!_newFires[i] && !_oldFires[i+1])
			{
				hasSingleBridge = true;
				break;
			}
			if(!_oldFires[i] && !_newFires[i+1])
			{
				hasSingleBridge = true;
				break;
			}
		}
		if(!hasSingleBridge)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Copies the current row into _oldFires and draws the next row. It then advances the path
	/// column and sets the fire chance that the following call will use.
	/// </summary>
	private void CreateFiresForNewLayer()
	{		
		for(int i = 0; i < _nrOfWindowsPerLayer; i++)
		{
			_oldFires[i] = _newFires[i];
		}
		
		// After more than ten burning rows in a row, a roll under _fireChance forces an empty row.
		if(_noEmptyLineStreak > 10 && NMRandom.Int(100) < _fireChance)
		{
			//no fires this round
			for(int i = 0; i < _nrOfWindowsPerLayer; i++)
			{
				_newFires[i] = false;
			}
		}
		else
		{
			//create fires
			bool isValid;
			int safeCounter = 0;
			do
			{
				for(int i = 0; i < _nrOfWindowsPerLayer; i++)
				{
					// A column burns on a roll under _fireChance, unless it has already burned
					// three rows running.
					_newFires[i] = (NMRandom.Int(100) < _fireChance && _fireColumnStreakCount[i] < 3);
				}
				isValid = NewFiresAreValid();
				safeCounter++;
			}
			while(safeCounter < 25 && !isValid);
			
			// A row still invalid after all 25 attempts is left empty.
			if(!isValid)
			{
				for(int i = 0; i < _nrOfWindowsPerLayer; i++)
				{
					_newFires[i] = false;
				}
			}
		}
		
		int fireCount = CountNewFires();
		
		_prevFireLineCount = fireCount;
		if(fireCount > 0)
		{
			_noEmptyLineStreak++;
		}
		else
		{
			_noEmptyLineStreak = 0;
		}
		
		// The path column checked during validation stayed clear in this row. It now steps for the
		// next row.
		_currentPathColumn += _currentPathDir;
		if(_currentPathColumn < 0)
		{
			// Mathf.Ceil(2.5f) is 3, so the bounce column comes from NMRandom.Int(3) and the walk
			// reverses. If it lands past column 1, a fire in column 1 moves to column 2, unless a
			// survivor sits below column 2.
			_currentPathColumn = NMRandom.Int((int)Mathf.Ceil(2.5f));
			_currentPathDir *= -1;
			if(_currentPathColumn > 1 && _newFires[1] && !_oldSurvivors[2])
			{
				_newFires[1] = false;
				_newFires[2] = true;
			}
		}
		else if(_currentPathColumn > 4)
		{
			// Mirror of the left-edge case: the new column is 4 minus the draw, and a fire moves
			// from column 3 to column 2.
			_currentPathColumn = 4 - NMRandom.Int((int)Mathf.Ceil(2.5f));
			_currentPathDir *= -1;
			if(_currentPathColumn < 3 && _newFires[3] && !_oldSurvivors[2])
			{
				_newFires[3] = false;
				_newFires[2] = true;
			}
		}
		
		// After an empty row, a roll under 50 sends the path to a random column.
		if(fireCount == 0)
		{
			if(NMRandom.Int(100) < 50)
			{
				_currentPathColumn = NMRandom.Int(_nrOfWindowsPerLayer);
			}
		}

		for(int i = 0; i < _nrOfWindowsPerLayer; i++)
		{
			if(_newFires[i])
			{
				_fireColumnStreakCount[i]++;
			}
			else
			{
				_fireColumnStreakCount[i] = 0;
			}
		}
		
		// Chance for the next row: 1.5 per layer below 10 layers, otherwise 15 plus one per layer
		// past 10, then clamped to 12–50. For example, 4 layers gives 6, which is raised to 12,
		// and 30 layers gives 35.
		if(_nrOfCreatedLayers < 10)
		{
			_fireChance = _nrOfCreatedLayers * 1.5f;
		}
		else
		{
			_fireChance = 15.0f + (_nrOfCreatedLayers - 10);
		}
		
		_fireChance = Mathf.Clamp(_fireChance, 12.0f, 50.0f);
	}
	
	/// <summary>
	/// Centres the layer half its height above _topY and numbers it. Brick layers are filled with
	/// windows from the fire generator, and birds, entrance trees and score markers are placed too.
	/// </summary>
	public Layer AddLayer(LayerTypes type, int subType)
	{
		Layer layer = _layers.GetObject();
		layer.Setup(type, subType);
		
		// layerNr takes the count before the increment, so the generator below sees a count that
		// includes this layer.
		layer.layerNr = _nrOfCreatedLayers++;
		
		_layerContainer.AddChild(layer);
		_activeLayers.Add(layer);
		
		if(_topY == 0)
		{
			layer.y = layer.height * 0.5f;
		}
		else
		{
			layer.y = _topY + layer.height * 0.5f;
		}
		_topY += layer.height;
		_totalHeight += layer.height;

		if(type == LayerTypes.Brick)
		{
			CreateFiresForNewLayer();
			
			int windowX = _glassStartX;

			// While the count is at most 6, or at most 4 once the best score reaches 25, windows
			// stay unlit.
			int fireFreeLayerCount = Stats.instance.scoreRecord < 25 ? 6 : 4;

			bool hotIsUsed = false;

			for(int i = 0; i < _nrOfWindowsPerLayer; i++)
			{
				bool onFire = _newFires[i] && _nrOfCreatedLayers > fireFreeLayerCount;
				
				bool helpNeeded = onFire && NMRandom.Int(100) < _survivorChance;
				if(helpNeeded)
				{
					_oldSurvivors[i] = true;
					_survivorChance = 0;
				}
				else
				{
					_oldSurvivors[i] = false;
					_survivorChance += 1;
				}
				
				FireTypes fireType = FireTypes.Normal;
				// At most one hot fire per row, only after 50 layers and never on a survivor
				// window. The roll against NMRandom.Int(400) passes more often as the count grows.
				if(!helpNeeded && !hotIsUsed && _nrOfCreatedLayers > 50 && NMRandom.Int(400) < _nrOfCreatedLayers)
				{
					fireType = FireTypes.Hot;
					hotIsUsed = true;
				}

				Window window = _windows.GetObject();
				window.Reset(_subType);
				window.x = windowX;
				window.y = layer.y;
				window.Setup(layer, NMRandom.PlusMin() < 0, onFire, fireType, helpNeeded, _topContainer);
				// A coin needs more than five layers, a window that IsFreeForCoin accepts, and a
				// true from the medal bag.
				if(_nrOfCreatedLayers > 5 && window.IsFreeForCoin() && _shuffleBagMedals.Next())
				{
					Coin coin = _coins.GetObject();
					window.AddCoin(coin, _topContainer);
				}

				_windowContainer.AddChild(window);
				_activeWindows.Add(window);
				
				layer.windows.Add(window);
				
				windowX += _glassSpacing;
			}
		}
		
		// Birds perch when the count is 12, 22, 32 and so on, 8 units above the layer's bottom
		// edge.
		if(_nrOfCreatedLayers > 5 && (_nrOfCreatedLayers - 2) % 10 == 0)
		{
			//add bird
			Bird b = _birds.GetObject();
			b.Reset();
			b.x = NMRandom.Range(-layer.width * 0.4f, layer.width * 0.4f);
			b.y = layer.y - layer.height * 0.5f + 8;
			layer.bird = b;
			_topContainer.AddChild(b);
		}
		
		if(type == LayerTypes.Entrance)
		{		
			// Trees sit on the entrance layer's bottom edge, up to 50 units in from each side,
			// moved behind the layer's other children.
			_tree1.x = -layer.width * 0.5f + NMRandom.Float(50);
			_tree1.y = -layer.height * 0.5f;
			
			_tree2.x = layer.width * 0.5f - NMRandom.Float(50);
			_tree2.y = -layer.height * 0.5f;
			
			layer.AddChild(_tree1);
			layer.AddChild(_tree2);
			
			_tree1.MoveToBack();
			_tree2.MoveToBack();
		}

		if (layer.layerNr > 6) 
		{
			AddScoreMarker(layer);
		}
		
		return layer;
	}
	
	/// <summary>
	/// Scores each layer that is numbered above maxReachedLayer and whose centre, shifted by
	/// this.y, is below the fireman. Scores within 0.5 s raise pitch by 0.05 up to 1.5 and volume
	/// by 0.025 up to 0.9 and extend the combo; otherwise these reset to 0.9, 0.7 and 1.
	/// </summary>
	public void CheckMaxReachedLayer(Fireman fireman)
	{
		foreach(Layer layer in _activeLayers)
		{
			if(fireman.y > layer.y + this.y && layer.layerNr > maxReachedLayer)
			{
				maxReachedLayer = layer.layerNr;
				
				if(Time.timeSinceLevelLoad - _lastScoreTime < 0.5f)
				{
					_scorePitch += 0.05f;
					_scorePitch = Mathf.Min(_scorePitch, 1.5f);
					
					_scoreVolume += 0.025f;
					_scoreVolume = Mathf.Min(_scoreVolume, 0.9f);
					
					_comboCount++;
				}
				else
				{
					_scorePitch = 0.9f;
					_scoreVolume = 0.7f;
					_comboCount = 1;
				}
				SoundPlayer.instance.PlaySound ("Score", _scorePitch, _scoreVolume);
				
				AddFloater(fireman.x, layer.y, FloaterTypes.Building, 1);

				if(_comboCount > Stats.instance.comboRecord)
				{
					Stats.instance.comboRecord = _comboCount;
				}
				
				_lastScoreTime = Time.timeSinceLevelLoad;
			}
		}
		
		// The jet splash reaches the water only when its y is above -10000, and it is shifted into
		// building space first.
		if(fireman.jetSplashPos.y > -10000)
		{
			_water.AddSplat(new Vector2(fireman.jetSplashPos.x, fireman.jetSplashPos.y - this.y));
		}
	}
	
	/// <summary>
	/// Acts only while the helicopter is Flying. It douses every burning window left of the
	/// helicopter and rescues survivors like the jet does, but does not count
	/// peopleSavedForHelicopter.
	/// </summary>
	public void CheckCollisions(Helicopter helicopter)
	{
		if(helicopter.state != HelicopterStates.Flying)
		{
			return;
		}
		
		foreach(Window window in _activeWindows)
		{
			if(window.onFire)
			{
				if(helicopter.x > window.x) 
				{
					if(window.helpNeeded)
					{
						Survivor survivor = _survivors.GetObject();
						survivor.Reset(0.33f);
						survivor.baseScale = 0.5f;
						window.AddSurvivor(survivor, _topContainer);
						SurvivorInfo info = SurvivorData.instance.GetSurvivorInfo(survivor.survivorId);
						if(info != null)
						{
							info.saved += 1;
						}
						
						if(SavedSurvivor != null)
						{
							SavedSurvivor(window.x, window.y, survivor);
						}
						
						AddHeart(window.x, window.y + brickLayerHeight * 0.25f);
					}
					window.Douse();
				}
			}
		}
	}
	
	/// <summary>
	/// Window, bird and marker rects are shifted by this.y into the fireman's space before they are
	/// tested against his body and jet rects.
	/// </summary>
	public bool CheckCollisions(Fireman fireman)
	{
		Rect fireRect = RXRectExtensions.CloneAndOffset(fireman.hitRect, fireman.x, fireman.y);
		
		foreach(Window window in _activeWindows)
		{
			if(window.onFire)
			{
				Rect windowRect = RXRectExtensions.CloneAndOffset(window.hitRect, window.x, window.y + this.y);
				
				window.hit = RXRectExtensions.CheckIntersect(fireRect, windowRect);
				// Touching a burning window burns the fireman and returns true at once, skipping
				// the remaining windows, birds and markers for this call.
				if(window.hit)
				{
					SoundPlayer.instance.PlaySound("Hit");
					fireman.Burn();
					return true;
				}
			
				// The first jet rect that overlaps the window douses it and may add a marker on
				// the top layer. Jet rects are used without any shift.
				for(int i = 0; i < fireman.jetRects.Length; i++)
				{
					if(RXRectExtensions.CheckIntersect(fireman.jetRects[i], windowRect))
					{
						if(window.helpNeeded)
						{
							Survivor survivor = _survivors.GetObject();
							survivor.Reset(0.33f);
							survivor.baseScale = 0.5f;
							window.AddSurvivor(survivor, _topContainer);
							
							Stats.instance.peopleSavedForHelicopter++;

							SurvivorInfo info = SurvivorData.instance.GetSurvivorInfo(survivor.survivorId);
							if(info != null)
							{
								info.saved += 1;
							}
							
							if(SavedSurvivor != null)
							{
								SavedSurvivor(window.x, window.y, survivor);
							}
							
							AddHeart(window.x, window.y + brickLayerHeight * 0.25f);
						}
						
						window.Douse();
						AddScoreMarker(_activeLayers.GetLastItem());

						break;
					}
				}
			}
			else if(window.coin != null)
			{
				Rect windowRect = RXRectExtensions.CloneAndOffset(window.hitRect, window.x, window.y + this.y);
				if(RXRectExtensions.CheckIntersect(fireRect, windowRect))
				{
					Stats.instance.coinsBalance += 1;
					Stats.instance.coinsCollectedGame += 1;

					Vector2 position = window.coin.GetPosition();
					ParticleEmitter emitter = _particleSystem.AddParticleEmitter("Particle", _topContainer);
					Effects.InitEmitter_Coin_Collected_Star_Blast(emitter, position, 20.0f);

					SoundPlayer.instance.PlaySound("Coin");

					_coins.PutObject(window.coin);
					window.RemoveCoin();
				}
			}
		}
		
		foreach(Bird bird in _birds.objects)
		{
			if(bird.state == BirdStates.Idle)
			{
				Rect birdRect = RXRectExtensions.CloneAndOffset(bird.hitRect, bird.x, bird.y + this.y);
				if(RXRectExtensions.CheckIntersect(fireRect, birdRect))
				{
					// A touched idle bird flies away from the fireman: direction 1 when he is left
					// of it.
					bird.Fly(fireman.x < bird.x ? 1.0f : -1.0f);
				}
			}
		}

		// Markers at or below the fireman's height in building space are recycled with a burst and
		// a sound. Iterating backwards stops removals from skipping items.
		for(int i = _activeScoreMarkers.Count - 1; i >= 0; i--)
		{
			ScoreMarker scoreMarker = _activeScoreMarkers[i];
			if(scoreMarker.y <= fireman.y - y)
			{
				scoreMarker.RemoveFromContainer();
				_activeScoreMarkers.Remove(scoreMarker);
				_scoreMarkers.PutObject(scoreMarker);

				ParticleEmitter emitter = _particleSystem.AddParticleEmitter("Particle", _topContainer);
				Effects.InitEmitter_Line_Star_Blast(emitter, scoreMarker.GetPosition(), 10.0f);
				SoundPlayer.instance.PlaySound("Record");
			}
		}
		return false;
	}
	
	private void AddFireToLayer(Layer layer, FireTypes fireType)
	{
		foreach(Window window in layer.windows)
		{
			if(!window.onFire)
			{
				window.AddFire(_topContainer, fireType);
			}
		}
	}
	
	private void RemoveBird(Layer layer)
	{
		if(layer.bird != null)
		{
			_birds.PutObject(layer.bird);
			layer.bird.RemoveFromContainer();
			layer.bird = null;
		}
	}

	/// <summary>
	/// Labels a layer numbered one above a stored score. The checks run in order, so a later match
	/// wins: with both previous score and record at 30, layer 31 reads New Record. Layers that
	/// already carry a marker are skipped.
	/// </summary>
	private void AddScoreMarker(Layer layer)
	{
		if(layer.scoreMarker != null)
		{
			return;
		}

		int layerNr = layer.layerNr;

		string markerText = null;

		if(layerNr == Stats.instance.scorePrevious + 1)
		{
			markerText = "Previous score";
		}

		if(layerNr == (int)Stats.instance.scoreAverage + 1)
		{
			markerText  = "Average score";
		}

		if(layerNr == Stats.instance.scoreSessionRecord + 1)
		{
			markerText = "Session Record";
		}

		if(layerNr == Stats.instance.scoreDailyRecord + 1)
		{
			markerText = "Daily record";
		}

		if(layerNr == Stats.instance.scoreRecord + 1)
		{
			markerText  = "New Record";
		}

		if(markerText != null)
		{
			ScoreMarker scoreMarker = _scoreMarkers.GetObject();
			// The marker sits 4 units below the layer's top edge, and yBase keeps that resting
			// height.
			scoreMarker.y = layer.y + layer.height * 0.5f - 4;
			scoreMarker.yBase = scoreMarker.y;
			scoreMarker.Reset(markerText, layerNr);
			AddChild(scoreMarker);

			_activeScoreMarkers.Add(scoreMarker);
			layer.scoreMarker = scoreMarker;
		}
	}

	/// <summary>
	/// Lowers each marker's resting height by brickLayerHeight times SCORE_PER_SURVIVOR and shifts
	/// it by the same amount.
	/// </summary>
	public void ShiftScoreMarkers()
	{
		foreach(ScoreMarker scoreMarker in _activeScoreMarkers)
		{
			scoreMarker.yBase -= brickLayerHeight * Defines.SCORE_PER_SURVIVOR;
			scoreMarker.Shift(brickLayerHeight * Defines.SCORE_PER_SURVIVOR);
		}
	}

	/// <summary>
	/// Each call retires at most one bottom layer, relights low brick layers on a timer and adds at
	/// most one brick layer. It then steps windows, floaters, hearts, markers, particles and water.
	/// </summary>
	public void Update(float time)
	{
		if(_activeLayers.Count > 0)
		{
			Layer firstLayer = _activeLayers[0];
			// The first layer is retired once its top edge lies more than 3.5 layer heights below
			// -visibleHeight/2.
			if(firstLayer.y + this.y + firstLayer.height * 0.5f + firstLayer.height * 3.5f < -visibleHeight * 0.5f)
			{
				//clear windows in this layer
				if(firstLayer.layerType == LayerTypes.Entrance)
				{
					_tree1.RemoveFromContainer();
					_tree2.RemoveFromContainer();
				}
				
				firstLayer.RemoveFromContainer();
				firstLayer.scoreMarker = null;

				if(firstLayer.windows.Count > 0)
				{
					foreach(Window window in firstLayer.windows)
					{
						if(window.survivor != null)
						{
							_survivors.PutObject(window.survivor);
							window.RemoveSurvivor();
						}
						if(window.coin != null)
						{
							_coins.PutObject(window.coin);
							window.RemoveCoin();
						}
						window.Reset(0);
						window.RemoveFromContainer();
						_windows.PutObject(window);
						_activeWindows.Remove(window);
					}
					firstLayer.windows.Clear();
				}
				
				RemoveBird(firstLayer);
				_layers.PutObject(firstLayer);
				_activeLayers.Remove(firstLayer);
				
				// Zeroing the timer lets the relight below run in this same call.
				_relightTimer = 0.0f;
			}
			
			_relightTimer -= time;
			// Every 1.5 s, unless the first layer is the Bottom type, unlit windows of the lowest
			// brick layers get hot fires: two layers when the first layer is brick, otherwise one.
			int layersToRelight = firstLayer.layerType == LayerTypes.Brick ? 2 : 1;
			if(_relightTimer <= 0.0f && firstLayer.layerType != LayerTypes.Bottom)
			{
				int relitLayers = 0;
				foreach(Layer layer in _activeLayers)
				{
					if(layer.layerType == LayerTypes.Brick)
					{
						AddFireToLayer(layer, FireTypes.Hot);
						relitLayers++;
					}
					
					if(relitLayers >= layersToRelight)
					{
						break;
					}
				}
				_relightTimer = 1.5f;
			}
			
			foreach(Layer layer in _activeLayers)
			{
				if(layer.bird != null)
				{
					layer.bird.Update(time);
					if(layer.bird.state == BirdStates.Done)
					{
						RemoveBird(layer);
					}
				}
			}
		}
		
		if(_activeLayers.Count > 0)
		{
			Layer lastLayer = _activeLayers.GetLastItem();
			// A brick layer is added once the top layer's centre drops below visibleHeight/2.
			if(lastLayer.y + this.y < visibleHeight * 0.5f)
			{
				AddLayer(LayerTypes.Brick, _subType);
			}
		}
		
		foreach(Window window in _activeWindows)
		{
			window.Update(time);
		}
		
		for(int i = _floaters.objects.Count - 1; i >= 0; i--)
		{
			Floater floater = _floaters.objects[i];
			floater.Update(time);
			if(floater.state == FloaterStates.Done)
			{
				floater.RemoveFromContainer();
				_floaters.PutObject(floater);
			}
		}
		
		for(int i = _hearts.objects.Count - 1; i >= 0; i--)
		{
			Heart heart = _hearts.objects[i];
			heart.Update(time);
			if(heart.obsolete)
			{
				heart.RemoveFromContainer();
				_hearts.PutObject(heart);
			}
		}

		for(int i = _activeScoreMarkers.Count - 1; i >= 0; i--)
		{
			ScoreMarker s = _activeScoreMarkers[i];
			s.Update(time);
			Vector2 screenPosition = LocalToScreen(s.GetPosition());
			// Markers are recycled once their screen y reaches minus the screen height.
			if(screenPosition.y <= -Futile.screen.height)
			{
				s.RemoveFromContainer();
				_activeScoreMarkers.Remove(s);
				_scoreMarkers.PutObject(s);
			}
		}

		_particleSystem.Update(time, 0, 0);
		
		_water.Update(time);
	}
	
	/// <summary>
	/// Width is the brick sprite width, while height and topY add up the heights of layers added
	/// since Reset.
	/// </summary>
	public int width
	{
		get
		{
			return (int)brickLayerWidth;
		}
	}
	
	public int height
	{
		get
		{
			return _totalHeight;
		}
	}
	
	public int topY
	{
		get
		{
			return _topY;
		}
	}
}
