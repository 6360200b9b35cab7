/*
 * Shows a full-screen dark backdrop with a rotating progress sprite while sharing is in progress.
 * Both children take their opacity from the container's own alpha, so one alpha tween on the
 * container fades the whole overlay. It starts fully transparent and runs its per-frame update
 * only while it is on the stage.
 */
using UnityEngine;

public class SharingProgressIndicator : FContainer
{
	private float _progressIndicatorRotation;
	
	private FButton _button;
	private FSprite _progressIndicator;
	
	public SharingProgressIndicator()
	{
		_button = new FButton("Blank");
		_button.sprite.alpha = 0.75f;
		_button.sprite.color = Color.black;
		_button.sprite.width = Futile.screen.width;
		_button.sprite.height = Futile.screen.height;
		_button.expansionAmount = Futile.screen.width;
		AddChild(_button);

		_progressIndicator = new FSprite("Progress");
		AddChild(_progressIndicator);
		
		alpha = 0.0f;
	}
	
	public override void HandleAddedToStage()
	{
		ListenForUpdate(Update);
		
		base.HandleAddedToStage();
	}
	
	public override void HandleRemovedFromStage()
	{
		RemoveListenForUpdate();
		
		base.HandleRemovedFromStage();
	}
	
	public void Update()
	{
		// The children's alpha is re-derived from the container's alpha every frame, so the
		// backdrop reaches 0.75 when the container reaches 1.
		_button.alpha = 0.75f * alpha;
		
		_progressIndicator.alpha = alpha;
		_progressIndicatorRotation += FiredUpMain.time * 100.0f;
		_progressIndicator.rotation = _progressIndicatorRotation;
	}
}
