/*
 * Shows a score label over a full-width colored bar. Shift pushes the marker above yBase, and
 * Update eases that offset back to zero while the bar's hue keeps advancing. Reset sets the text
 * and score and clears the offset.
 */
using UnityEngine;

public class ScoreMarker : FContainer
{
	FLabel _label;
	FSprite _line;
	
	int _score;
	public float yBase;
	float yShift;
	float yShiftSpeed;

	float _progress;
	float _saturation;
	float _luminance;

	public ScoreMarker()
	{
		_label = new FLabel("Font", "0");
		_label.color = Color.black;
		_label.scale = 0.5f;
		_label.alpha = 0.9f;
		_label.anchorY = 0.55f;

		_line = new FSprite("Blank");
        _line.width = Futile.screen.width * 2;
        _line.height = _label.textRect.height * _label.scale + 3;
		_line.alpha = 0.7f;

		AddChild(_line);
		AddChild(_label);
	}
	
	public void Reset(string text, int score)
	{
		_score = score;
		_label.text = text;

		_saturation = 0.7f;
		_luminance = 0.75f;

		yShift = 0;
		yShiftSpeed = 0;
	}

	public void Shift(float amount)
	{
		yShift += amount;
	}
	
	public void Update(float time)
	{
		// Only a positive offset is eased, using SmoothDamp over about 0.35 seconds. A zero or
		// negative one snaps straight to yBase.
		if(yShift > 0)
		{
			yShift = Mathf.SmoothDamp(yShift, 0, ref yShiftSpeed, 0.35f);
			
			if(yShift < 0)
			{
				yShift = 0;
			}
			
			y = yBase + yShift;
		}
		else
		{
			y = yBase;
		}
		
		
		// The hue input rises by 0.5 per second, while saturation and luminance stay as set by
		// Reset.
		_progress += time * 0.5f;
		_line.color = RXColor.ColorFromHSL(_progress, _saturation, _luminance);
	}
	
	#region Getters/Setters

	public int score
	{
		get { return _score; }
	}

	#endregion
}
