/*
 * A window medal sprite that, while on stage, rocks up to 5 degrees each way on a sine of
 * accumulated frame time.
 */
using UnityEngine;

public class Coin : FSprite
{
	public float baseX;
	public float baseY;
	private float _progress;

	public Coin() : base("Medal_Window")
	{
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
		_progress += FiredUpMain.time * 2.0f;

		rotation = Mathf.Sin(_progress * 4.0f) * 5.0f;
	}

}
