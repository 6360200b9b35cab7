/*
Displays the Leaderboard and Achievements buttons
*/
using UnityEngine;

public class GooglePlayButtonsTray : FContainer
{	
	private GooglePlayButtonsTrayStates _state;
	
    private float _progress;
    
    private FSliceSprite _background;
    /// <summary>
    /// Target background height, taken from the spacer's height each time Open is called.
    /// </summary>
    private float _backgroundFullHeight;
    
    private FSpacer _spacer;
    
	private FButtonScale _buttonLeaderboard;
	private FButtonScale _buttonAchievements;
	
	private float _xPos;
	private float _yPos;
		
    public GooglePlayButtonsTray(FButtonScale buttonLeaderboard, FButtonScale buttonAchievements)
    {
		_buttonLeaderboard = buttonLeaderboard;
		_buttonAchievements = buttonAchievements;
		
    	_background = new FSliceSprite("Blank", 100, 100, 10, 10, 10, 10);
        _background.color = Color.black;
        _background.alpha = 0.0f;
        AddChild(_background);
        
        _spacer = new FSpacer(FSpacerType.Vertical, false);
        _spacer.marginTop = Defines.GUI_SPACING * 5.0f;
        // A negative bottom margin of half a button width pulls the spacer's measured height in.
        // That height becomes the background's full height in Open.
        _spacer.marginBottom = -buttonLeaderboard.sprite.width * 0.5f;
		_spacer.AddChild(_buttonLeaderboard);
		_spacer.AddChild(_buttonAchievements);
		_spacer.UpdatePositions();
		
		AddChild(_spacer);
		
        _state = GooglePlayButtonsTrayStates.Closed;
        ListenForUpdate(Update);
    }
    
	/// <summary>
	/// Hides everything and returns to Closed immediately, without the closing animation.
	/// </summary>
	public void Reset() 
	{
    	_buttonLeaderboard.alpha = 0.0f;
    	_buttonAchievements.alpha = 0.0f;
        _background.alpha = 0.0f;
        _state = GooglePlayButtonsTrayStates.Closed;
        _progress = 0;
	}
    
    /// <summary>
    /// Restarts the opening animation from zero, whatever the current state. The background starts
    /// with zero height and alpha, and width 13 units narrower than a button.
    /// </summary>
    public void Open(float xPos, float yPos)
    {
    	_buttonLeaderboard.alpha = 0.0f;
    	_buttonAchievements.alpha = 0.0f;
    		
    	_backgroundFullHeight = _spacer.height;
    	_background.width = _buttonLeaderboard.sprite.width - 13;
    	_background.height = 0;
    	_background.alpha = 0;
    	
    	_xPos = xPos;
    	_yPos = yPos;
    	
    	_state = GooglePlayButtonsTrayStates.Appearing;
    	_progress = 0.0f;
    }
    
    public void Close()
    {
    	_state = GooglePlayButtonsTrayStates.Disappearing;
    	_progress = 0.0f;
    }
    
    /// <summary>
    /// Nothing happens in Closed or Open; only the two transition states animate. Progress advances
    /// 3 per second, so each transition takes about a third of a second.
    /// </summary>
    public void Update()
    {   	
		switch (_state)
		{
			case GooglePlayButtonsTrayStates.Closed:
			break;
			
			case GooglePlayButtonsTrayStates.Appearing:
				_progress += FiredUpMain.time * 3;
					
				_background.height = NMMath.Lerp_ease(0, _backgroundFullHeight, _progress, EaseMethods.easeMethodInOutSine);
				_background.alpha  = NMMath.Lerp_ease(0, 0.3f, _progress, EaseMethods.easeMethodOutQuint);
				
				if (_progress > 0.5f)
				{
					// Buttons stay hidden for the first half of the transition, then fade in
					// linearly, e.g. progress 0.75 gives alpha 0.5.
					_buttonAchievements.alpha = _buttonLeaderboard.alpha = (_progress - 0.5f) * 2.0f;
				}
				
				x = _xPos;
				// Moving the container down by half the background height keeps the top of the
				// centred background at yPos, so the tray appears to grow downward.
				y = _yPos - (_background.height * 0.5f);
				
				if (_progress >= 1.0f)
				{
					_state = GooglePlayButtonsTrayStates.Open;
					// Resets progress for the next transition.
					_progress = 0;
				}
			break;
			
			case GooglePlayButtonsTrayStates.Disappearing:
				_progress += FiredUpMain.time * 3;
					
				_background.height = NMMath.Lerp_ease(_backgroundFullHeight, 0, _progress, EaseMethods.easeMethodInOutSine);
				_background.alpha  = NMMath.Lerp_ease(0.3f, 0, _progress, EaseMethods.easeMethodOutQuint);
				
				// Buttons fade out over the first half while the background shrinks, e.g. progress
				// 0.25 gives alpha 0.5. They are at zero from progress 0.5 on.
				_buttonAchievements.alpha = _buttonLeaderboard.alpha = Mathf.Clamp01(1 - _progress * 2.0f);
				
				x = _xPos;
				y = _yPos - (_background.height * 0.5f);
				
				if (_progress >= 1.0f)
				{
					// Forces exact zero values at the end, since the final frame's progress may
					// overshoot 1.
					_background.alpha = 0;
					_buttonAchievements.alpha = _buttonLeaderboard.alpha = 0;
					_state = GooglePlayButtonsTrayStates.Closed;
					_progress = 0;
				}
			break;
		}
    }
    
	public GooglePlayButtonsTrayStates state
	{
		get {return _state;}
	}
}

public enum GooglePlayButtonsTrayStates
{
	Closed,
	Appearing,
	Open,
	Disappearing
}
