/*
This is the UI element displaying a single buyable survivor
*/

using UnityEngine;

public class SurvivorView : FSpacer
{
	public event SurvivorViewHandler SurvivorBought;
	public event SurvivorViewHandler SurvivorShared;
	
	/// <summary>
	/// Set once by the constructor; it decides whether the locked or the unlocked layout is built.
	/// </summary>
	private SurvivorInfo _survivorInfo;
	private FSprite _background;
	private FButtonScale _buttonBuy;
	private FButtonScale _buttonShare;
	
	private Survivor _survivor;
	
	private FSprite _shine1;
	private FSprite _shine2;
	
	private float _shineDelay;
	private float _shineProgress;
	
	public SurvivorView (SurvivorInfo survivorInfo, bool showShareButton = false)
		:base(FSpacerType.Horizontal, false)
	{
		_survivorInfo = survivorInfo;
		marginTop = Defines.GUI_SPACING * 2.0f;
		marginBottom = Defines.GUI_SPACING * 2.0f;
		marginLeft = Defines.GUI_SPACING * 2.0f;
		marginRight = Defines.GUI_SPACING * 2.0f;
		spacing = Defines.GUI_SPACING * 1.0f;
		// Layout is done once by the explicit UpdatePositions below. Every other child is added
		// static and placed by hand relative to the background.
		autoUpdate = false;
		
		_background = new FSprite("Window_Unlock");
		AddChild(_background);
		
		UpdatePositions();
		
		if (survivorInfo.unlocked)
		{
			_survivor = new Survivor();
			_survivor.baseScale = 0.9f;
			_survivor.Reset(0.0f, survivorInfo.survivorId);
			AddStaticChild(_survivor);
			_survivor.x = _background.x;
			_survivor.y = _background.y - _background.height * 0.5f + 18;
			_survivor.baseY = _survivor.y;
			// The survivor stands 18 units above the window's bottom edge, the same spot where the
			// locked silhouette is drawn.
			_survivor.Finish();
			
			// Three footers are possible. With social features and showShareButton there is a
			// labelled share button. With social features only, a bordered button shows the saved
			// count and still raises SurvivorShared. Without social features there is a plain
			// label on a border panel at least 50 units wide.
			if (showShareButton && SocialManager.instance.areSocialFeaturesAvailable)
			{
				_buttonShare = Effects.CreateBigButton("Button_Share", TextManager.GetInstance().GetText("SHARE"));
			}
			else if (SocialManager.instance.areSocialFeaturesAvailable)
			{
				_buttonShare = Effects.CreateBigButton("Border", survivorInfo.saved.ToString("#,##0"));
			}
			else
			{
				FLabel label = new FLabel("Font", survivorInfo.saved.ToString("#,##0"));
				label.color = Defines.TEXT_COLOR;
				label.x = _background.x;
				label.y = _background.y - _background.height * 0.5f - label.textRect.height * 0.25f;
				AddChild(label);
				
				float labelWidth = label.textRect.width + Defines.GUI_SPACING * 3;
				labelWidth = Mathf.Max(labelWidth, 50);
			
				FSliceSprite labelBackground = new FSliceSprite("Border", labelWidth, label.textRect.height + Defines.GUI_SPACING * 0.5f, 20f, 20f, 20f, 20f);
				labelBackground.x = label.x;
				labelBackground.y = label.y - 2;
				AddStaticChild(labelBackground);
				labelBackground.MoveBehindOtherNode(label);
			}
			
			if (_buttonShare != null)
			{
				_buttonShare.x = 0.0f;
				// Hangs the button below the window, overlapping by a quarter of its own height.
				_buttonShare.y = -_background.height * 0.5f - _buttonShare.sprite.height * 0.25f;
				_buttonShare.label.y += 2.0f;
				AddStaticChild(_buttonShare);
			
				// The event is raised only when at least one handler is attached.
				_buttonShare.SignalRelease += delegate (FButton button) { 
					if (SurvivorShared != null)
					{
						SurvivorShared(this);
					}
				};
			}
		}
		else
		{
			// Locked
			FAtlasElement elem = Futile.atlasManager.GetElementWithName(survivorInfo.element);
			
			// The silhouette must fit within the window's inner area, which is 19 units narrower
			// and 33 units shorter than the background.
			float wantedWidth = _background.width - 19;
			float wantedHeight = _background.height - 33;
			
			// The 0.9 matches the scale applied to the silhouette below, so both sizes are in
			// on-screen units.
			float realWidth = elem.sourceSize.x * 0.9f;
			float realHeight = elem.sourceSize.y * 0.9f;
	
			float widthInfluence = wantedWidth / realWidth;
			widthInfluence = Mathf.Min(1.0f, widthInfluence);
			
			float heightInfluence = wantedHeight / realHeight;
			heightInfluence = Mathf.Min(1.0f, heightInfluence);
			
			// Crops the sprite to the part that fits, capping both fractions at 1. The horizontal
			// crop stays centred: with wanted width 100 and real width 125 the fraction is 0.8, so
			// the rect runs from x 0.1 to 0.9. Heights are cropped from the rect origin.
			FSubSprite survivorSilhouette = new FSubSprite(survivorInfo.element, new Rect((1.0f - widthInfluence) * 0.5f, 0, widthInfluence, heightInfluence));
			survivorSilhouette.scale = 0.9f;
			survivorSilhouette.color = Color.black;
			survivorSilhouette.alpha = 0.25f;
			// A bottom anchor makes the silhouette rise from the same base point used for the
			// unlocked survivor.
			survivorSilhouette.anchorY = 0;
			AddStaticChild(survivorSilhouette);
			survivorSilhouette.x = _background.x;
			survivorSilhouette.y = _background.y - _background.height * 0.5f + 18;
			
			// Buy button
			_buttonBuy = new FButtonScale("Button_Buy", 10.0f);
			_buttonBuy.x = 0.0f;
			_buttonBuy.y = -_background.height * 0.5f - _buttonBuy.sprite.height * 0.25f;
			AddStaticChild(_buttonBuy);
			
			FSpacer hSpacer = new FSpacer(FSpacerType.Horizontal, false);
			FLabel labelPrice = new FLabel("Font", survivorInfo.price.ToString("#,##0") + "x");
			labelPrice.color = Defines.TEXT_COLOR;
			hSpacer.AddChild(labelPrice);
			
			FSprite icon = new FSprite("Medal_Window");
			hSpacer.AddChild(icon);		
			
			hSpacer.y = 1;
			hSpacer.UpdatePositions();
			
			// The button is widened to fit the price label and medal icon, and that row is set as
			// the button's content.
			_buttonBuy.UpdateWidth(hSpacer.width);
			_buttonBuy.content = hSpacer;
			_buttonBuy.AddChild(hSpacer);
			
			FSprite lockSprite = new FSprite("Lock");
			AddStaticChild(lockSprite);	
			
			_buttonBuy.SignalRelease += delegate (FButton button) { 
				if (SurvivorBought != null)
				{
					SurvivorBought(this);
				}
			};
		}
	}
	
	/// <summary>
	/// Dereferences _survivor, so it must be called only on a view built for an unlocked survivor.
	/// It adds the spinning rays in front of the window and starts per-frame updates. The unlock
	/// sound is delayed 0.25 s, the same as the ray fade-in delay.
	/// </summary>
	public void DoUnlockAnimation()
	{		
		_survivor.Reset(0.25f, survivorInfo.survivorId);
		
		_shine1 = new FSprite("Rays");
		_shine1.shader = FShader.Additive;
		_shine1.scale = 1.15f;
		_shine1.alpha = 0.0f;
		_shine1.rotation = -45.0f;
		AddStaticChild(_shine1);
		_shine1.MoveInFrontOfOtherNode(_background);
		
		_shine2 = new FSprite("Rays");
		_shine2.shader = FShader.Additive;
		_shine2.scale = 1.15f;
		_shine2.alpha = 0.0f;
		_shine2.rotation = -90.0f;
		AddStaticChild(_shine2);
		_shine2.MoveInFrontOfOtherNode(_background);
		
		SoundPlayer.instance.PlaySoundDelayed("Resident_Unlocked", 0.25f);
		// Per-frame updates start only here, so views that never play the unlock animation do not
		// hook their own update.
		ListenForUpdate(Update);	
	}
	
	/// <summary>
	/// Uses _buttonBuy, so it applies to views built in the locked state. The buy button shrinks to
	/// zero over 0.3 s and is then removed.
	/// </summary>
	public void Bought()
	{
		_background.alpha = 0.0f;
		
		Go.to(_buttonBuy, 0.3f, new TweenConfig().floatProp("scale", 0.0f).removeWhenComplete());
	}
	
	public void Update()
	{		
		if (_survivor != null)
		{			
			_survivor.Update(FiredUpMain.time);
		}	
		
		if (_shine1 != null && _shine2 != null)
		{
    		// Same two-phase timing as the unlock dialog, with longer values. The rays fade in
    		// 0.25 s after the call, stay up 2.2 s more, then fade out over 0.2 s.
    		if (_shineDelay < 0.25f)
    		{    		
    			_shineDelay += FiredUpMain.time;
    		
    			if (_shineDelay >= 0.25f)
    			{
					Go.to(_shine1, 0.1f, new TweenConfig().floatProp("alpha", 1.0f, false));
					Go.to(_shine2, 0.1f, new TweenConfig().floatProp("alpha", 1.0f, false));
    			}
    		}
    		else 
    		{
    			if (_shineProgress < 2.2f)
    			{
    				_shineProgress += FiredUpMain.time;
    			
    				if (_shineProgress >= 2.2f)
    				{
						Go.to(_shine1, 0.2f, new TweenConfig().floatProp("alpha", 0.0f, false));
						Go.to(_shine2, 0.2f, new TweenConfig().floatProp("alpha", 0.0f, false));
    				}
    			}
 			}
    	
    		// Spins the rays in opposite directions at different rates; this runs only once both
    		// ray sprites exist.
    		_shine1.rotation += 53.0f * FiredUpMain.time;
    		_shine2.rotation -= 23.0f * FiredUpMain.time;
		}
	}
	
	public SurvivorInfo survivorInfo
	{
		get {return _survivorInfo;}
	}
	
	/// <summary>
	/// The handler type for both events; the sender view is passed so listeners can read its
	/// survivorInfo.
	/// </summary>
	public delegate void SurvivorViewHandler(SurvivorView survivorView);
}
