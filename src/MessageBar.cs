using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bar at the top of the screen that shows queued messages one at a time: after its delay a
/// message slides in, stays for its duration and slides out, then the next one starts. The owner
/// keeps it on the front-most stage and calls Update every frame.
/// </summary>
public class MessageBar : FContainer
{
	private const float SLIDE_TIME = 0.3f;

	private class Message
	{
		public string title;
		public string text;
		public string icon;
		public float delay;
		public float duration;
	}

	private static MessageBar _instance;

	private Queue<Message> _messages = new Queue<Message>();
	private Message _message;
	private float _time;

	private FSprite _background;
	private FSprite _icon;
	private FLabel _labelTitle;
	private FLabel _labelText;

	private MessageBar()
	{
		_background = new FSprite("Blank");
		_background.color = Color.black;
		_background.alpha = 0.75f;
		_background.width = Futile.screen.width;
		AddChild(_background);

		_labelTitle = new FLabel("Font", string.Empty);
		_labelTitle.color = Defines.TEXT_HIGHSCORE_COLOR;
		_labelTitle.anchorX = 0f;
		_labelTitle.anchorY = 0f;
		AddChild(_labelTitle);

		_labelText = new FLabel("Font", string.Empty);
		_labelText.color = Defines.TEXT_COLOR;
		_labelText.anchorX = 0f;
		_labelText.anchorY = 1f;
		AddChild(_labelText);

		isVisible = false;
	}

	/// <summary>
	/// Queues a message with an icon element; delay is waited before it slides in and duration is
	/// how long it stays, in seconds.
	/// </summary>
	public void AddMessageToQueue(string title, string text, string icon, float delay, float duration)
	{
		Message message = new Message();
		message.title = title;
		message.text = text;
		message.icon = icon;
		message.delay = delay;
		message.duration = duration;
		_messages.Enqueue(message);
	}

	public void Update(float time)
	{
		if (_message == null)
		{
			if (_messages.Count == 0)
			{
				return;
			}

			_message = _messages.Dequeue();
			_time = 0f;
			Build();
		}

		_time += time;
		float shownTime = _time - _message.delay;
		float totalTime = SLIDE_TIME * 2f + _message.duration;

		if (shownTime >= totalTime)
		{
			_message = null;
			isVisible = false;
			return;
		}

		// 0 hidden above the screen, 1 fully down.
		float open = Mathf.Clamp01(Mathf.Min(shownTime, totalTime - shownTime) / SLIDE_TIME);
		isVisible = shownTime > 0f;
		y = Futile.screen.halfHeight + _background.height * (0.5f - open);
	}

	/// <summary>
	/// Fills the bar with the current message: the icon on the left, the title over the text beside
	/// it.
	/// </summary>
	private void Build()
	{
		if (_icon != null)
		{
			_icon.RemoveFromContainer();
		}

		_icon = new FSprite(_message.icon);
		AddChild(_icon);

		_labelTitle.text = _message.title;
		_labelText.text = _message.text;

		_icon.x = -Futile.screen.halfWidth + Defines.GUI_SPACING * 2f + _icon.width * 0.5f;
		_labelTitle.x = _icon.x + _icon.width * 0.5f + Defines.GUI_SPACING * 2f;
		_labelText.x = _labelTitle.x;

		// Long texts are narrowed to the room right of the icon.
		_labelText.scale = 0.8f;
		Effects.ScaleToFitWidth(_labelText, Futile.screen.halfWidth - _labelText.x - Defines.GUI_SPACING * 2f);

		float textHeight = _labelTitle.textRect.height + _labelText.textRect.height * _labelText.scale;
		_background.height = Mathf.Max(_icon.height, textHeight) + Defines.GUI_SPACING * 2f;

		// The title sits on the line and the text hangs below it, the pair centred in the bar.
		_labelTitle.y = textHeight * 0.5f - _labelTitle.textRect.height;
		_labelText.y = _labelTitle.y;
	}

	public static MessageBar instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MessageBar();
			}

			return _instance;
		}
	}
}
