/*
 * This Unity entry point sets up Futile for Android and creates the drawing stages. It then runs
 * page changes, a full-screen flash effect and saving around app pauses. Start fills instance and
 * the static stages that GoToPage and Flash rely on. GoToPage builds a cross-fade transition,
 * which Update advances and removes when done. Update also writes the frame time to the static
 * time field for other code, and the pause and focus callbacks save game data, end or start timing
 * sessions and manage gift notifications.
 */
using UnityEngine;

public class FiredUpMain : MonoBehaviour 
{
	public static FiredUpMain instance;
	/// <summary>
	/// Smoothed frame time, refreshed at the start of every Update.
	/// </summary>
	public static float time;
	
	//pages
	public static FStage stageBackground;
	public static FStage stagePages;
	public static FStage stageMonster;

	public static FStage stageGui;
	public static FStage stageTransition;

	private FSprite _flash;
	private bool _flashing;
	private float _flashProgress;
	private float _flashSpeed = 2.0f;
	private float _flashAlpha = 0.5f;
	private bool _flashBlink;
	private float _flashBlinkTimer;
	private bool _flashOn;
	private bool _flashDoCurve;

	private PageTypes _currentPageType;
	private Page _currentPage;
	private Transition _transition;	
	
	public FiredUpMain()
	{
	}

	/// <summary>
	/// Asks OpenGL ES through Java interop for the largest texture size: it allocates a one-int
	/// buffer, calls glGetIntegerv with GL_MAX_TEXTURE_SIZE into it and returns the stored value.
	/// Works only on Android.
	/// </summary>
	public static int GetMaxTextureSize()
	{		
		using (AndroidJavaClass gles20 = new AndroidJavaClass("android.opengl.GLES20"))
		{
			using (AndroidJavaClass intBufferClass = new AndroidJavaClass("java.nio.IntBuffer"))
			{
				AndroidJavaObject buffer = intBufferClass.CallStatic<AndroidJavaObject>("allocate", 1);
				int maxTextureSizeParam = gles20.GetStatic<int>("GL_MAX_TEXTURE_SIZE");
				gles20.CallStatic("glGetIntegerv", maxTextureSizeParam, buffer);
				return buffer.Call<int>("get", 0);
			}
		}
	}

	FutileParams SetupFutile_iOS()
	{
		bool isIPad = SystemInfo.deviceModel.Contains("iPad");
		// Upside-down portrait is offered only on iPads.
		bool supportsPortraitUpsideDown = isIPad;
		
		FutileParams fparams = new FutileParams(false, false, true, supportsPortraitUpsideDown); 
		fparams.shouldLerpToNearestResolutionLevel = true; 

		// Each level pairs a screen length with two scale factors and an asset suffix; since the
		// pick dimension is Longest, the screen's longest side is what gets compared.
		fparams.AddResolutionLevel(480.0f, 	1.0f, 	1.0f,	"_Scale1"); 
		fparams.AddResolutionLevel(960.0f, 	2.0f, 	2.0f,	"_Scale2");
		fparams.AddResolutionLevel(1024.0f, 2.0f, 	2.0f,	"_Scale2");
		fparams.AddResolutionLevel(1136.0f, 2.0f, 	2.0f,	"_Scale2");
		fparams.AddResolutionLevel(1920.0f, 3.0f, 	2.0f,	"_Scale2");
		fparams.AddResolutionLevel(2048.0f, 4.0f, 	4.0f,	"_Scale4");
		
		fparams.shouldLerpToNearestResolutionLevel = true;
		fparams.resolutionLevelPickMode = FResolutionLevelPickMode.Downwards;
		fparams.resolutionLevelPickDimension = FResolutionLevelPickDimension.Longest;

		return fparams;
	}
	
	FutileParams SetupFutile_Android()
	{
		FutileParams fparams = new FutileParams(false, false, true, true); 

		fparams.AddResolutionLevel(480.0f, 	1.0f, 	1.0f,	"_Scale1"); 
		fparams.AddResolutionLevel(960.0f, 	2.0f, 	2.0f,	"_Scale2");
		fparams.AddResolutionLevel(1024.0f, 2.0f, 	2.0f,	"_Scale2");
		fparams.AddResolutionLevel(1136.0f, 2.0f, 	2.0f,	"_Scale2");
		// Unlike on iOS, the 1920 level on Android loads the _Scale4 assets.
		fparams.AddResolutionLevel(1920.0f, 3.0f, 	4.0f,	"_Scale4");
		
		// Four listed device models never get the 2048 level; other devices get it only if the GPU
		// allows textures of at least 4096 pixels.
		if(SystemInfo.deviceModel != "Amazon KFTHWA" &&
		   SystemInfo.deviceModel != "Amazon KFTHWI" &&
		   SystemInfo.deviceModel != "Amazon KFAPWA" &&
		   SystemInfo.deviceModel != "Amazon KFAPWI")
		{
			if(GetMaxTextureSize() >= 4096)
				fparams.AddResolutionLevel(2048.0f, 	4.0f, 	4.0f,	"_Scale4");
		}
		
		fparams.shouldLerpToNearestResolutionLevel = false;
		fparams.resolutionLevelPickMode = FResolutionLevelPickMode.Downwards;
		fparams.resolutionLevelPickDimension = FResolutionLevelPickDimension.Longest;

		return fparams;
	}
	
	FutileParams SetupFutile_tvOS()
	{
		FutileParams fparams = new FutileParams(true, true, false, false); 
		fparams.shouldLerpToNearestResolutionLevel = true; 
		
		//pixel max width: 1920
		//pixel max height: 1080
		
		fparams.AddResolutionLevel(1080.0f, 1.0f, 2.0f, "_Scale2");
		
		fparams.shouldLerpToNearestResolutionLevel = true;
		fparams.resolutionLevelPickMode = FResolutionLevelPickMode.Downwards;
		fparams.resolutionLevelPickDimension = FResolutionLevelPickDimension.Longest;

		return fparams;
	}

	// Use this for initialization
	void Start()
	{
		instance = this;
		
		Settings.instance.Load();

		// Only the Android setup is used here; SetupQualityLevel then sets the frame rate on the
		// same params before Init.
		FutileParams fparams = SetupFutile_Android();
		SetupQualityLevel(fparams);

		Debug.Log(SystemInfo.deviceModel);
		Debug.Log("TargetFrameRate: "+fparams.targetFrameRate);
		Debug.Log("QualityLevel: "+QualitySettings.GetQualityLevel());
		Debug.Log("AntiAliasing: "+QualitySettings.antiAliasing);
		Debug.Log("GraphicsDeviceVersion: "+SystemInfo.graphicsDeviceVersion);

		Futile.instance.shouldTrackNodesInRXProfiler = false;
		Futile.instance.Init(fparams);
		
		// The stages are created after Init and before the first page, which GoToPage places on
		// stagePages and stageTransition.
		Futile.AddStage(stageBackground = new FStage("background"));
		Futile.AddStage(stagePages = new FStage("pages"));
		Futile.AddStage(stageMonster = new FStage("stageMonster"));
		Futile.AddStage(stageGui = new FStage("gui"));
		Futile.AddStage(stageTransition = new FStage("transition"));
	
		AdsManager.instance.Init();

		GoToPage(PageTypes.LoadingPage);
	}
	
	/// <summary>
	/// Builds the full-screen flash sprite in a hidden state; Flash calls this lazily on first use.
	/// </summary>
	public void CreateFlash()
	{
		_flash = new FSprite("Blank");
		_flash.alpha = 0.75f;
		_flash.width = Futile.screen.width;
		_flash.height = Futile.screen.height;
		_flash.isVisible = false;
		_flashing = false;
	}

	public void Flash()
	{
		if(_flash == null)
			CreateFlash();

		// Calls made while a flash is running are ignored, so a flash is never restarted part way.
		if(!_flashing)
		{
			if(_flash.stage == null)
				stageTransition.AddChild(_flash);

			_flash.isVisible = true;
			
			_flashing = true;
			_flashProgress = 0.0f;
			// At speed 16, progress goes from 0 to 1 in 1/16 s, about 0.06 s.
			_flashSpeed = 16.0f;

			_flashBlink = false;
			_flashBlinkTimer = 0.0f;
			_flashOn = true;			

			_flashAlpha = 0.9f;
			_flashDoCurve = false;
			
			_flash.color = Color.white;
		}
	}

	public void GoToPage(PageTypes pageType)
	{
		// Ignored when the page is already current or a transition is still running, so only one
		// transition exists at a time.
		if(_currentPageType == pageType || _transition != null)
			return;
	
		Page newPage = null;
		
		switch(pageType)
		{
		case PageTypes.LoadingPage:
		{	
			newPage = new LoadingPage();
			break;
		}
		case PageTypes.GamePage:
		{
			newPage = new PageGame();
			break;
		}
		}
		
		if(newPage != null)
		{
			// Fades from the old page to the new one through black. On the first call _currentPage
			// is still null, and the new page is recorded as current straight away, before the
			// fade ends.
			_transition = new TransitionCrossFade(_currentPage, newPage, Color.black);
			_transition.addToStage = stagePages;
			stageTransition.AddChild(_transition);
					
			_currentPageType = pageType;
			_currentPage = newPage;
		}
	}
	
	void Update()
	{
		time = Time.smoothDeltaTime;

		// MessageBar is not updated while the loading page is showing.
		if(_currentPageType != PageTypes.LoadingPage)
			 MessageBar.instance.Update(time);

		//update _transition
		if (_transition != null)
		{	
			_transition.Update(time);
			
			if (_transition.done)//normal
			{
				_transition.RemoveFromContainer();
				_transition = null;

				// Asks Futile for a garbage collection once the finished transition has been
				// dropped.
				Futile.instance.ForceGarbageCollectionNextUpdate();
			}
		}
		
		//flash stuff
		if(_flashing)
		{
			if(_flashBlink)
			{
				// Blink mode switches the sheet between white and black every 0.05 s; Flash turns
				// this mode off.
				_flashBlinkTimer -= time;
				
				if(_flashBlinkTimer <= 0.0f)
				{
					_flashBlinkTimer = 0.05f;
					_flashOn = !_flashOn;
					if(_flashOn)
						_flash.color = Color.white;
					else
						_flash.color = Color.black;
				}
			}
			
			_flashProgress += time*_flashSpeed;
			_flashProgress = Mathf.Clamp01(_flashProgress);
			
			if(_flashDoCurve)
				_flash.alpha = NMMath.C_curve(_flashProgress)*_flashAlpha;
			else
				_flash.alpha = 1.0f - NMMath.EaseInCubic(_flashProgress)*_flashAlpha;
			
			// At the end, the sheet is hidden and taken off the stage; Flash adds it back next
			// time.
			if(_flashProgress >= 1.0f)
			{
				_flashing = false;
				_flash.isVisible = false;
				_flash.RemoveFromContainer();
			}
		}
	}
	
	void OnEnable()
	{
		AdsManager.instance.OnEnable();
	}

	void OnDisable()
	{
		AdsManager.instance.OnDisable();
	}
	
	void OnApplicationFocus(bool focusStatus)
	{
		if(focusStatus)
		{
			UnbiasedTime.Instance.SessionStart();
			FreeGiftManager.instance.Load();
			FreeGiftManager.instance.ClearNotifications();
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Data is saved only when pausing outside the loading page and the None state.
		if (pauseStatus && _currentPageType != PageTypes.None && _currentPageType != PageTypes.LoadingPage)
		{
			Stats.instance.ResetSessionRecord();
			Stats.instance.Save();
			Settings.instance.Save();
			SurvivorData.instance.Save();
			FreeGiftManager.instance.SetupNotifications();
			FreeGiftManager.instance.Save();
		}
			
		// The timing session ends on every pause; on resume, a news session is started instead.
		if(pauseStatus)
		{			
			UnbiasedTime.Instance.SessionEnd();
		}
		else
		{
			NoodleNewsClient.StartSession("google");
			NoodleNewsClient.ShowPushCampaign();
		}
	}

	private void SetupQualityLevel(FutileParams fparams)
	{
		// Frame rate and quality are fixed at 60 and High for every device.
		fparams.targetFrameRate = 60;
		Settings.instance.qualityLevel = QualityLevel.High;
	}
}
