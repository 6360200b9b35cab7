/*
 * Loads a saved image from the app's persistent data folder into a framed card with a drop shadow.
 * Reset names the file and starts polling. Update tries to load it, retrying every quarter second
 * while the file is missing. Once the image loads, Update raises ScreenshotReady, plays a sound
 * and gently rocks the card back and forth.
 */
using System.IO;
using UnityEngine;

public class Screenshot : FContainer
{
	public delegate void ScreenshotHandler();

	private FSprite							_shadow;
	private FSliceSprite					_border;
	private FWipeSprite						_screenshot;
	private Texture2D						_texture;

	private string							_imageName;

	private ScreenshotStates				_state;
	private float							_progress;

	public Screenshot()
	{
		_texture = new Texture2D(0, 0);

		// Drop shadow.
		_shadow = new FSprite("Blank2");
			_shadow.color = Color.black;
			_shadow.alpha = 0.35f;

		// Border.
		_border = new FSliceSprite("Blank2", 10, 10, 10, 10, 10, 10);

		// Screenshot.
		_screenshot = new FWipeSprite("Blank");

		AddChild(_shadow);
		AddChild(_border);
		AddChild(_screenshot);

		_state = ScreenshotStates.Idle;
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

	public void Reset(string imageName)
	{
		_imageName = imageName;
		// Entering Waiting with progress 0 makes the next Update try the load at once.
		_state = ScreenshotStates.Waiting;
		_progress = 0;
	}

	public float width
	{
		get { return _screenshot.width * scale; }
	}

	public float height
	{
		// Reports only the visible part left after the top wipe.
		get { return (_screenshot.height * _screenshot.wipeTopAmount) * scale; }
	}
	public event ScreenshotHandler ScreenshotReady;

	private bool LoadImage()
	{
		string path = Path.Combine(Application.persistentDataPath, _imageName);

		if (File.Exists(path))
		{
			// Load file from storage.
			byte[] bytes = File.ReadAllBytes(path);

			// Load image into texture.
			if (_texture.LoadImage(bytes))
			{
				// Load texture into atlas.
				Futile.atlasManager.LoadAtlasFromTexture(_imageName, _texture);

				// Apply atlas element.
				_screenshot.SetElementByName(_imageName);

				// Wipe off excess screenshot part.
				float ratio = _screenshot.width / _screenshot.height;
				// For a 320 by 480 image the ratio is about 0.667, so 160 pixels are wiped and 320
				// remain, leaving a square visible part.
				float excess = _screenshot.height - (ratio * _screenshot.height);
				_screenshot.wipeTopAmount = ratio;

				// Expand border.
				_border.width = _screenshot.width * 1.15f;
				float borderSpacing = _border.width - _screenshot.width;
				// The border's height adds 15% of the visible height plus the width margin, so its
				// vertical margin is twice its horizontal one.
				_border.height = (_screenshot.height * ratio) * 1.15f + borderSpacing;

				// Adjust to top.
				_screenshot.y = -excess * 0.5f + 2 + borderSpacing * 0.5f;

				// Position and size drop shadow.
				_shadow.x = _screenshot.width * 0.1f;
				_shadow.y = -_screenshot.width * 0.1f;
				_shadow.width = _border.width;
				_shadow.height = _border.height;

				return true;
			}
			else
			{
				// A file that fails to decode moves the state to Error, which Update has no case
				// for, so loading stops.
				_state = ScreenshotStates.Error;
			}
		}

		return false;
	}

	public void Update()
	{
		float time = FiredUpMain.time;
		switch (_state)
		{
			case ScreenshotStates.Idle:
				break;
			case ScreenshotStates.Waiting:
				_progress -= time;
				if (_progress <= 0)
				{
					if (LoadImage())
					{
						if (ScreenshotReady != null)
						{
							ScreenshotReady();
						}
						SoundPlayer.instance.PlaySound("Photo");
						_state = ScreenshotStates.Ready;
					}
					else
					{
						// A missing file waits 0.25 seconds before the next attempt.
						_progress = 0.25f;
					}
				}
				break;
			case ScreenshotStates.Ready:
				_progress += time;
				// Rocks the card up to 5 degrees each way, with one full swing every pi seconds.
				rotation = Mathf.Sin(_progress * 2) * 5.0f;
				break;
		}
	}
}

public enum ScreenshotStates
{
	Idle,
	Waiting,
	Ready,
	Error
}
