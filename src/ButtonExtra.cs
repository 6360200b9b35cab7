using System;
using UnityEngine;

/// <summary>
/// The extra button under the logo on the game-over screen: the free gift, the opened gift's coins,
/// the time until the next free gift, the video offer, the survivor unlock and the coins still to
/// go. It rocks gently while Update is called.
/// </summary>
public class ButtonExtra : FButtonScale
{
	private GameOverExtraButtons _type;
	private float _elementWidth;
	private float _time;

	public ButtonExtra(GameOverExtraButtons type)
		: base(type == GameOverExtraButtons.FreeGift || type == GameOverExtraButtons.WatchVideo || type == GameOverExtraButtons.Unlock ? "Button_Green" : "Button_Red", 10f)
	{
		_type = type;
		_elementWidth = sprite.width;

		AddLabel("Font", string.Empty, Defines.BUTTON_TEXT_COLOR);

		switch (type)
		{
			case GameOverExtraButtons.FreeGift:
				UpdateText(TextManager.GetInstance().GetText("FREE_GIFT"));
				break;
			case GameOverExtraButtons.WatchVideo:
				UpdateText(string.Format(TextManager.GetInstance().GetText("WATCH_VIDEO"), Defines.COINS_PER_VIDEO));
				break;
			case GameOverExtraButtons.Unlock:
				UpdateText(TextManager.GetInstance().GetText("UNLOCK_SURVIVOR"));
				break;
			case GameOverExtraButtons.NextFreeGift:
				UpdateTimeText();
				break;
		}
	}

	/// <summary>
	/// Sets the text and widens the button to it, never below the element's own width.
	/// </summary>
	public void UpdateText(string text)
	{
		label.text = text;
		UpdateWidth(Mathf.Max(_elementWidth, label.textRect.width + Defines.GUI_SPACING * 6f));
	}

	/// <summary>
	/// E.g. "Next free gift in 5:07:09".
	/// </summary>
	private void UpdateTimeText()
	{
		TimeSpan timeLeft = FreeGiftManager.instance.GetTimeToNextGift();
		string time = string.Format("{0}:{1:00}:{2:00}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
		UpdateText(string.Format(TextManager.GetInstance().GetText("NEXT_FREE_GIFT"), time));
	}

	public void Update(float time)
	{
		_time += time;

		// Rocks 3 degrees either way, about once a second.
		rotation = Mathf.Sin(_time * 6f) * 3f;

		if (_type == GameOverExtraButtons.NextFreeGift)
		{
			UpdateTimeText();
		}
	}
}
