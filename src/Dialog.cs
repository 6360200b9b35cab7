using UnityEngine;

public enum DialogAnimations
{
	GrowShrinkAlpha
}

/// <summary>
/// Base of the modal dialogs. Show grows and fades it in and then calls Opened; Hide shrinks and
/// fades it out and then raises DialogClosed, whose listener takes it off the stage. HandleUpdate
/// runs every frame while it is on a stage. With _darkenBackground a full-screen backdrop in
/// _darkenColor lies behind it and takes every touch unless _darkenConsumesClicks is false.
/// </summary>
public class Dialog : FContainer
{
	public delegate void DialogHandler(Dialog dialog);
	public event DialogHandler DialogClosed;

	private const float SHOW_TIME = 0.3f;
	private const float HIDE_TIME = 0.2f;
	private const float DARKEN_ALPHA = 0.7f;

	public string dialogId;

	protected bool _darkenBackground;
	protected Color _darkenColor = Color.black;
	protected bool _darkenConsumesClicks = true;
	protected object _lastPressedButtonData;

	private Backdrop _backdrop;
	private float _animationTimeLeft;
	private bool _hiding;
	private bool _opened;
	// Only set for dialogs whose panel AddPanel built.
	private FButtonScale _buttonClose;

	public Dialog(string dialogId)
	{
		this.dialogId = dialogId;

		// A node keeps one update handler, and subclasses may claim this container's own, so the
		// dialog's frame update runs on a child of its own.
		FNode updater = new FNode();
		updater.ListenForUpdate(HandleUpdate);
		AddChild(updater);
	}

	public virtual void Show(DialogAnimations animation)
	{
		if (_darkenBackground && _backdrop == null)
		{
			_backdrop = new Backdrop(_darkenConsumesClicks);
			_backdrop.color = _darkenColor;
			_backdrop.alpha = DARKEN_ALPHA;
			AddChild(_backdrop);
			_backdrop.MoveToBack();
			FitBackdropToScreen();
		}

		// Grows from half the scale it has now (FitToScreen may have set it) back to it.
		float shownScale = scale;
		scale = shownScale * 0.5f;
		alpha = 0f;
		Go.to(this, SHOW_TIME, new TweenConfig().floatProp("scale", shownScale).setEaseType(EaseType.BackOut));
		Go.to(this, SHOW_TIME * 0.5f, new TweenConfig().floatProp("alpha", 1f));

		_hiding = false;
		_animationTimeLeft = SHOW_TIME;
	}

	public void Hide(DialogAnimations animation)
	{
		Go.to(this, HIDE_TIME, new TweenConfig().floatProp("scale", scale * 0.5f).floatProp("alpha", 0f));

		_hiding = true;
		_opened = false;
		_animationTimeLeft = HIDE_TIME;

		// A hidden dialog may stay in its parent (the coins message in the survivors list does), so
		// its backdrop stops taking touches now.
		if (_backdrop != null)
		{
			_backdrop.DisableSingleTouch();
		}
	}

	/// <summary>
	/// Called once the show animation has finished.
	/// </summary>
	public virtual void Opened()
	{
		_opened = true;

		if (_buttonClose != null)
		{
			_buttonClose.SignalRelease += HandleCloseRelease;
		}
	}

	public virtual void HandleUpdate()
	{
		FitBackdropToScreen();

		if (_animationTimeLeft > 0f)
		{
			// Timed on the clock GoKit's tweens run on.
			_animationTimeLeft -= Time.deltaTime;

			if (_animationTimeLeft <= 0f)
			{
				if (!_hiding)
				{
					Opened();
				}
				else if (DialogClosed != null)
				{
					DialogClosed(this);
				}
			}
		}

		if (_buttonClose != null && _opened && Input.GetKeyUp(KeyCode.Escape))
		{
			HandleCloseRelease(_buttonClose);
		}
	}

	/// <summary>
	/// Scales the dialog down so that content of the given height fits on the screen with a
	/// margin. E.g. a 600 high content on a 480 high screen gets scale 440 / 600.
	/// </summary>
	public void FitToScreen(float height)
	{
		float maxHeight = Futile.screen.height - Defines.GUI_SPACING * 8f;

		if (height > maxHeight)
		{
			scale = maxHeight / height;
		}
	}

	/// <summary>
	/// Adds the vertical content column for AddPanel, with the panel's margins.
	/// </summary>
	protected FSpacer AddContentSpacer(float marginSide)
	{
		FSpacer spacer = new FSpacer(FSpacerType.Vertical, false);
		spacer.marginTop = Defines.GUI_SPACING * 2f;
		spacer.marginBottom = Defines.GUI_SPACING * 3f;
		spacer.marginLeft = marginSide;
		spacer.marginRight = marginSide;
		AddChild(spacer);
		return spacer;
	}

	/// <summary>
	/// Lays out the content spacer and puts a panel behind it, the title in the panel's top band and
	/// a close button at its top right. The close button and the back key hide the dialog once it is
	/// open.
	/// </summary>
	protected void AddPanel(FSpacer spacer, string title)
	{
		spacer.UpdatePositions();

		FLabelShadow header = Effects.CreateHeader(title);
		spacer.AddStaticChild(header);

		DialogBackground background = new DialogBackground((int)spacer.width, (int)spacer.height);
		AddChild(background);
		background.MoveToBack();

		_buttonClose = new FButtonScale("Button_Close", 10f);
		_buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
		_buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(3f);
		_buttonClose.data = "Close";
		_buttonClose.x = background.width * 0.5f - _buttonClose.sprite.width * 0.75f;
		_buttonClose.y = background.height * 0.5f - _buttonClose.sprite.height * 0.75f + background.headerHeight * 0.5f;
		spacer.AddStaticChild(_buttonClose);

		// Squeezes the title so that it stays clear of the close button.
		float maxTitleWidth = background.width - _buttonClose.sprite.width * 2.75f;
		if (header.width > maxTitleWidth)
		{
			header.scaleX = maxTitleWidth / header.width;
		}

		// The shift moves the static header and close button too; the title ends half a header
		// below the panel's top edge, in its band.
		spacer.y -= background.headerHeight * 0.5f;
		header.y = background.height * 0.5f;

		FitToScreen(spacer.height);
	}

	private void HandleCloseRelease(FButton button)
	{
		// Detached at once so that a second tap during the hide animation does nothing.
		_buttonClose.SignalRelease -= HandleCloseRelease;
		_lastPressedButtonData = button.data;

		Hide(DialogAnimations.GrowShrinkAlpha);
	}

	/// <summary>
	/// Stretches the backdrop over the whole screen, whatever this dialog's position and scale.
	/// </summary>
	private void FitBackdropToScreen()
	{
		if (_backdrop == null)
		{
			return;
		}

		Vector2 bottomLeft = GlobalToLocal(new Vector2(-Futile.screen.halfWidth, -Futile.screen.halfHeight));
		Vector2 topRight = GlobalToLocal(new Vector2(Futile.screen.halfWidth, Futile.screen.halfHeight));

		_backdrop.x = (bottomLeft.x + topRight.x) * 0.5f;
		_backdrop.y = (bottomLeft.y + topRight.y) * 0.5f;
		_backdrop.width = Mathf.Abs(topRight.x - bottomLeft.x);
		_backdrop.height = Mathf.Abs(topRight.y - bottomLeft.y);
	}

	public object lastPressedButtonData
	{
		get { return _lastPressedButtonData; }
	}

	/// <summary>
	/// The darkened backdrop. When it consumes clicks it claims every touch that nothing in front of
	/// it took.
	/// </summary>
	private class Backdrop : FSprite, FSingleTouchableInterface
	{
		public Backdrop(bool consumesClicks) : base("Blank")
		{
			if (consumesClicks)
			{
				EnableSingleTouch();
			}
		}

		public bool HandleSingleTouchBegan(FTouch touch)
		{
			return true;
		}

		public void HandleSingleTouchMoved(FTouch touch)
		{
		}

		public void HandleSingleTouchEnded(FTouch touch)
		{
		}

		public void HandleSingleTouchCanceled(FTouch touch)
		{
		}
	}
}
