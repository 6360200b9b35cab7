/// <summary>
/// Base class for platform sharing whose virtual Share, Update and LogIn do nothing and whose
/// IsLoggedIn always reports true. Subclasses build on the protected state, text, URL and
/// progress-indicator helpers. The lazily created shared instance is always a
/// SocialManager_Android.
/// </summary>
public class SocialManager : FNode
{
	protected const string _screenshotName = "firedup.png";

	private static SocialManager _instance;

	protected bool _areSocialFeaturesAvailable;
	protected SocialManagerStates _state;

	protected float _progress;

	protected string _text;
	protected string _url;

	protected SharingProgressIndicator _progressIndicator;

	public SocialManager()
	{
		_areSocialFeaturesAvailable = false;
	}

	public virtual void Share(string text)
	{
		
	}

	public virtual void Update(float time)
	{
	}

	public virtual bool IsLoggedIn()
	{
		return true;
	}

	public virtual void LogIn()
	{
		
	}
	
	/// <summary>
	/// Must run before ShowProgressIndicator, which tweens whatever _progressIndicator currently
	/// holds.
	/// </summary>
	protected void CreateProgressIndicator()
	{
		_progressIndicator = new SharingProgressIndicator();
		FiredUpMain.stageTransition.AddChild(_progressIndicator);
	}

	protected void ShowProgressIndicator()
	{
		Go.to(_progressIndicator, 0.3f, new TweenConfig().floatProp("alpha", 1.0f));
	}

	protected void HideProgressIndicator()
	{
		Go.to(_progressIndicator, 0.3f, new TweenConfig().floatProp("alpha", 0.0f).removeWhenComplete());
		// The tween removes the overlay once it has faded out, and clearing the field here means a
		// new indicator must be created before it can be shown again.
		_progressIndicator = null;
	}

	public bool areSocialFeaturesAvailable
	{
		get
		{
			return _areSocialFeaturesAvailable;
		}
	}

	public SocialManagerStates state
	{
		get
		{
			return _state;
		}
	}

	public static SocialManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SocialManager_Android();
			}
			
			return _instance;
		}
	}
}

public enum SocialManagerStates
{
	Idle,
	Delay,
	Waiting_For_Screenshot,
	Posting,
	Done
}
