/*
 * Builds a tutorial panel as a vertical spacer with one of two layouts. The Normal layouts show a
 * bobbing Fireman and a hand icon that presses and lifts as he falls and rises; the text variant
 * adds movement text. Save_People shows a burning window with a help sign on a brick layer, plus
 * rescue text. Invisible "Blank" sprites reserve space in the spacer's layout, and static children
 * are then moved onto them by hand after UpdatePositions. The background is sized after layout,
 * and Update runs only while the panel is on stage.
 */
using UnityEngine;

public class Tutorial : FSpacer {
	FSliceSprite _background;
	Fireman _fireMan;
	Window _window;
	FSprite _handShadow;
	FSprite _hold;
	FSprite _hand;
	float _handProgress;
	float _holdProgress;
	TutorialTypes _tutorialType;

	/// <summary>
	/// Only the bottom and left margins are nonzero: 2 × GUI_SPACING each.
	/// </summary>
	public Tutorial (TutorialTypes tutorialType) : base(FSpacerType.Vertical, false) {
		_tutorialType = tutorialType;

		marginTop = Defines.GUI_SPACING * 0;
		marginBottom = Defines.GUI_SPACING * 2;
		marginLeft = Defines.GUI_SPACING * 2;
		marginRight = Defines.GUI_SPACING * 0;

		if (tutorialType == TutorialTypes.Normal || tutorialType == TutorialTypes.Normal_With_Text) {
			FSpacer spacer = new FSpacer(FSpacerType.Vertical, false);
			spacer.spacing = Defines.GUI_SPACING;
			spacer.marginTop = Defines.GUI_SPACING * 2;
			spacer.marginBottom = Defines.GUI_SPACING * 2;
			spacer.marginLeft = Defines.GUI_SPACING * 2;
			spacer.marginRight = Defines.GUI_SPACING * 2;

				// This blank reserves a half-screen-wide, 100-high area for the Fireman animation.
				FSprite blank = new FSprite("Blank");
				blank.alpha = 0;
				blank.width = Futile.screen.halfWidth; 
				blank.height = 100;
				spacer.AddChild(blank);

				_fireMan = new Fireman();
				_fireMan.doSounds = false;
				_fireMan.scale = 0.5f;
				// The Fireman is added as a static child, so the spacer leaves its position alone.
				// HandleAddedToStage and Update move it.
				spacer.AddStaticChild(_fireMan);

				_handShadow = new FSprite("Hand");
				_handShadow.color = Color.black;
				_handShadow.alpha = 0.5f;
				spacer.AddChild(_handShadow);

				_hold = new FSprite("Hold");
				spacer.AddStaticChild(_hold);

				_hand = new FSprite("Hand");
				spacer.AddStaticChild(_hand);

				// text and textBlank stay null in the Normal type, which the check after layout
				// relies on.
				FPseudoHtmlText text = null;
				FSprite textBlank = null;
				if (tutorialType == TutorialTypes.Normal_With_Text) {
					float textWidth = Futile.screen.width * 0.7f;
					FTextParams textParams = new FTextParams();
					text = new FPseudoHtmlText ("Font", TextManager.GetInstance().GetText("TUTORIAL_MOVEMENT"), textParams, textWidth, PseudoHtmlTextAlign.center, 0, this);

					textBlank = new FSprite("Blank");
					textBlank.width = text.width;
					textBlank.height = text.height;
					textBlank.alpha = 0;
					spacer.AddChild(textBlank);

					spacer.AddStaticChild(text);
				}

			// Both layouts must run before the blank positions can be read.
			spacer.UpdatePositions();
			AddChild(spacer);
			UpdatePositions();

			// The text is centred on its reserved blank and shifted 10 units down.
			if (text != null && textBlank != null) {
				text.x = textBlank.x;
				text.y = (textBlank.y - 10);
			}
		} else {
			float layerScale = 0.65f;

			FSpacer spacer = new FSpacer(FSpacerType.Vertical, false);
			spacer.spacing = Defines.GUI_SPACING;
			spacer.marginTop = Defines.GUI_SPACING * 2;
			spacer.marginBottom = Defines.GUI_SPACING * 2;
			spacer.marginLeft = Defines.GUI_SPACING * 2;
			spacer.marginRight = Defines.GUI_SPACING * 2;

				FSprite blank = new FSprite("Blank");
				blank.alpha = 0;
				// The blank matches the height of a brick layer element scaled by 0.65, so the
				// layer can later be moved onto it.
				blank.height = (Futile.atlasManager.GetElementWithName("Building_Brick_0").sourceSize.y * layerScale);
				spacer.AddChild(blank);

				Layer layer = new Layer();
				layer.scale = layerScale;
				layer.Setup(LayerTypes.Brick, 0);
				spacer.AddChild(layer);

				_window = new Window();
				_window.Reset(0);
				_window.x = 0;
				// The glass bottom is chosen at random from the sign of PlusMin. The fire and help
				// sign are on, and the layer is passed both as the window's layer and as the top
				// container.
				_window.Setup(layer, NMRandom.PlusMin() < 0, true, FireTypes.Normal, true, layer);
				spacer.AddStaticChild(_window);

				float textWidth = Futile.screen.width * 0.7f;
				FTextParams textParams = new FTextParams();
				FPseudoHtmlText text = new FPseudoHtmlText ("Font", TextManager.GetInstance().GetText("TUTORIAL_RESCUE"), textParams, textWidth, PseudoHtmlTextAlign.center, 0, this);

				FSprite textBlank = new FSprite("Blank");
				textBlank.width = text.width;
				textBlank.height = text.height;
				textBlank.alpha = 0;
				spacer.AddChild(textBlank);

				spacer.AddStaticChild(text);
			
			spacer.UpdatePositions();
			AddChild(spacer);
			UpdatePositions();

			// The layer moves to the blank's position less one spacing, and the window follows so
			// that it sits on the layer.
			layer.y += blank.y - Defines.GUI_SPACING;
			_window.y = layer.y;

			text.x = textBlank.x;
			text.y = (textBlank.y - 10);
		}

		// The background is created after layout so that width and height reflect the laid-out
		// content. MoveToBack draws it behind everything.
		_background = new FSliceSprite("Shadow", width, height, 20, 20, 20, 20);
		AddStaticChild(_background);
		_background.MoveToBack();
	}

	public override void HandleAddedToStage() {
		if (_fireMan != null) {
			// The Fireman is bounded by the background's half extents, so he bounces within the
			// panel.
			_fireMan.Reset(-_background.width * 0.5f, _background.width * 0.5f, _background.height * 0.5f, -_background.height * 0.5f);
			_fireMan.y = (_tutorialType == TutorialTypes.Normal ? 50 : 100);
			_fireMan.Launch();
		}

		ListenForUpdate(Update);
		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage() {
		RemoveListenForUpdate();
		base.HandleRemovedFromStage();
	}

	void Update() {
		float delta = FiredUpMain.time;
		
		if (_tutorialType == TutorialTypes.Normal || _tutorialType == TutorialTypes.Normal_With_Text) {
			// The Fireman runs at half speed.
			_fireMan.Update(delta * 0.5f, true);
			if (_tutorialType == TutorialTypes.Normal) {
				// The gap between the two thresholds gives hysteresis. The Fireman is "touched"
				// from the moment he drops below 0 until he rises past 20% of the background
				// height, which mimics a player holding and releasing.
				if (_fireMan.y < 0) {
					_fireMan.touched = true;
				}
				if (_fireMan.y > _background.height * 0.2f) {
					_fireMan.touched = false;
				}
			} else {
				// With text present, the hand's top edge serves as the lower threshold instead of
				// 0.
				if (_fireMan.y < _hand.y + _hand.height) {
					_fireMan.touched = true;
				}
				if (_fireMan.y > _background.height * 0.25f) {
					_fireMan.touched = false;
				}
			}

			if (_fireMan.touched) {
				// handProgress eases toward 1 (pressed) or 0 (lifted) at a rate of 10 × delta.
				_handProgress = NMMath.Merge(_handProgress, 1, 10 * delta);
			} else {
				_handProgress = NMMath.Merge(_handProgress, 0, 10 * delta);
			}
			// When lifted, the hand sits 5 units left of and 5 above its shadow. It eases onto the
			// shadow as it presses.
			_hand.x = _handShadow.x + NMMath.Lerp_ease(-5, 0, _handProgress, EaseMethods.easeMethodInOutSine);
			_hand.y = _handShadow.y + NMMath.Lerp_ease( 5, 0, _handProgress, EaseMethods.easeMethodInOutSine);

			_hold.x = _handShadow.x;
			_hold.y = _handShadow.y;
			// The Hold sprite shows only once handProgress has reached 1.
			_hold.alpha = (_handProgress >= 1) ? 1 : 0;

			_holdProgress += delta * 20;
			// The scale pulses between 0.9 and 1.1, with the phase advancing 20 radians per time
			// unit.
			_hold.scale = 1 + (Mathf.Cos(_holdProgress)) * 0.1f;
		} else if (_tutorialType == TutorialTypes.Save_People) {
			_window.Update(FiredUpMain.time);
		}
	}
}

public enum TutorialTypes
{
	Normal,
	Normal_With_Text,
	Save_People
}
