/*
 * Draws a bar chart of Stats.recentScores with striped background bands, axes, a top value label
 * and a medal on each bar whose score earns a rank, and shows a score popup while the graph is
 * touched. The constructor builds every sprite once. The touch handlers store the touch position
 * shifted so that (0,0) is the graph's lower-left corner. Update, listened for while the graph is
 * on the stage, fades the popup in over a touched point and picks its score by dividing x by the
 * bar width.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoresGraph : FSpacer, FCapturedTouchableInterface, FSingleTouchableInterface
{
	static float			lineWidth				= 2.0f;

	private float			_barWidth;
	private bool			_touched;
	private Vector2			_touchPos;

	private FSpacer			_scorePopup;
	private FLabelShadow	_scoreLabel;
	private FSliceSprite	_scoreBackground;

	private List<FSprite>	_bars					= new List<FSprite>();
	private int				_currentScore			= -1;

	public ScoresGraph(float graphWidth, float graphHeight)
		: base(FSpacerType.Horizontal, false)
	{
		autoUpdate = false;
		width = graphWidth;
		height = graphHeight;

		// Get maximum score.
		float maxScore		= 0;
		float averageScore	= 0;
		int averageCount	= 0;
		// recentScoreIdx is taken as the number of stored scores and sets how many bar slots the
		// width is split into.
		int totalScores		= Stats.instance.recentScoreIdx;
		for (int i = 0; i < Stats.instance.recentScores.Length; i++)
		{
			if (Stats.instance.recentScores[i] > maxScore)
			{
				maxScore = Stats.instance.recentScores[i];
			}
			if (Stats.instance.recentScores[i] > 0)
			{
				averageScore += Stats.instance.recentScores[i];
				averageCount++;
			}
		}
		averageScore /= averageCount;
		if (totalScores == 0)
		{
			// If no scores are available, put a fake score of 25 here.
			totalScores = 1;
			maxScore = 25;
			averageScore = 25;
		}

		// The bar width is floored and the graph narrowed to fit whole bars: a width of 300 with 7
		// scores gives 42-pixel bars and a width of 294.
		_barWidth = Mathf.Floor(width / totalScores);
		width = _barWidth * totalScores;

		// Determine boundaries.
		float left	= -width * 0.5f;
		float bottom= -height * 0.5f;

		// Draw ruler.
		int rulerCount = (int)(Mathf.Ceil(maxScore / 25.0f));
		maxScore = 25.0f * rulerCount;
		float rulerHeight = height / rulerCount;
		for (int i = 0; i < rulerCount; i++)
		{
			FSprite ruler = new FSprite("Blank");
				ruler.width = width;
				ruler.height = rulerHeight;
				ruler.x = 0;
				ruler.y = bottom + i * rulerHeight + rulerHeight * 0.5f;
				ruler.color = Color.black;
				ruler.alpha = (i % 2 == 0) ? 0.10f : 0.15f;
			AddChild(ruler);
		}

		// Make sure we actually have scores to display of course.
		if (Stats.instance.recentScoreIdx > 0)
		{
			// Add a bar for each score in the array.
			for (int i = 0; i < Stats.instance.recentScores.Length; i++)
			{
				int score = Stats.instance.recentScores[i];

				// Don't render 0 or negative scores.
				if (score <= 0)
				{
					// Drawing stops at the first non-positive entry, so later entries are skipped
					// even if they are positive.
					break;
				}

				// Draw bar.
				float barRatio = score / maxScore;
				FSprite bar = new FSprite("Blank");
					bar.color = Defines.COLOR_STATS_DARK;
					bar.width = _barWidth - 2.0f;
					// Bar height is truncated, loses 4 pixels of padding (2 at the base, 2 at the
					// top) and is kept at least 1: a height of 150 with a score of 30 out of 75
					// gives 56.
					bar.height = (int)(height * barRatio - 4.0f);
					bar.height = Mathf.Max(1.0f, bar.height);
					// Places the bar 1 pixel right of its slot's center, so its 2-pixel gap falls
					// entirely on the slot's left side.
					bar.x = left + i * _barWidth + _barWidth * 0.5f + 1.0f;
					bar.y = bottom + bar.height * 0.5f + 2.0f;
				AddChild(bar);
				_bars.Add(bar);

				// Add medal.
				int rank = Stats.instance.DetermineRankFromScore(score);
				if (rank >= 0)
				{
					Medal medal = new Medal(rank, 1);
						medal.scale = 0.5f;
						medal.x = bar.x;
						// The medal sits just below the bar's top. On a short bar where that would
						// put the medal's bottom below the bar's base, it is raised to sit just
						// above the base instead.
						medal.y = bar.y + bar.height * 0.5f - medal.height * medal.scale * 0.5f - Defines.GUI_SPACING;
						if (medal.y - medal.height * medal.scale * 0.5f < bar.y - bar.height * 0.5f)
						{
							medal.y = bar.y - bar.height * 0.5f + medal.height * medal.scale * 0.5f + Defines.GUI_SPACING;
						}
					AddChild(medal);
				}
			}
		}

		// Draw X-axis.
		FSprite xAxis = new FSprite("Blank");
			xAxis.color = Defines.COLOR_STATS_LIGHT;
			xAxis.width = width + lineWidth;
			xAxis.height = lineWidth;
			xAxis.x = -lineWidth * 0.5f;
			xAxis.y = -height * 0.5f;
		AddChild(xAxis);

		// Draw Y-axis.
		FSprite yAxis = new FSprite("Blank");
			yAxis.color = Defines.COLOR_STATS_LIGHT;
			yAxis.width = lineWidth;
			yAxis.height = height;
			yAxis.x = -width * 0.5f;
		AddChild(yAxis);

		// Label Y-axis.
		FLabel yLabel = new FLabel("Font", maxScore.ToString("#,##0"));
			yLabel.alpha = 0.5f;
			yLabel.color = Defines.TEXT_COLOR;
			yLabel.anchorX = 0;
			yLabel.anchorY = 1;
			yLabel.x = left + Defines.GUI_SPACING;
			yLabel.y = height * 0.5f;
		AddChild(yLabel);

		// Create score popup.
		_scorePopup = new FSpacer(FSpacerType.Horizontal, false);
			_scoreLabel = new FLabelShadow("Font", "1000");
				_scoreLabel.color = Defines.HEADER_TEXT_COLOR;
			_scorePopup.AddChild(_scoreLabel);
			// The background starts at the size of the initial label text and is resized to each
			// score's text in UpdateScorePopup.
			_scoreBackground = new FSliceSprite("Shadow", _scoreLabel.textRect.width, _scoreLabel.textRect.height, 10, 10, 10, 10);
			_scorePopup.AddStaticChild(_scoreBackground);
			_scoreBackground.MoveToBack();
		AddChild(_scorePopup);
	}

	public override void HandleAddedToStage()
	{
		EnableSingleTouch();
		ListenForUpdate(Update);
		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage()
	{
		DisableSingleTouch();
		RemoveListenForUpdate();
		base.HandleRemovedFromStage();
	}

	private void UpdateScorePopup(int idx)
	{
		// Indices outside 0 to recentScoreIdx leave the popup text unchanged.
		if (idx >= 0 && idx < Stats.instance.recentScoreIdx)
		{
			_scoreLabel.text = Stats.instance.recentScores[idx].ToString("#,##0");
			_scoreBackground.width = _scoreLabel.textRect.width + Defines.GUI_SPACING * 2;
			_scoreBackground.height = _scoreLabel.textRect.height + Defines.GUI_SPACING * 1;
		}
	}

	public void Update()
	{
		if (_touched && _bars.Count > 0)
		{
			if (_touchPos.x > bounds.xMin && _touchPos.x < bounds.xMax &&
				_touchPos.y > bounds.yMin && _touchPos.y < bounds.yMax)
			{
				_scorePopup.alpha = NMMath.Merge(_scorePopup.alpha, 1.0f, 10.0f * FiredUpMain.time);
				_scorePopup.x = _touchPos.x - width * 0.5f;
				_scorePopup.y = _touchPos.y - height * 0.5f + 50;

				// For example, with 42-pixel bars a touch 100 pixels from the left edge selects
				// index 2.
				int idx = (int)(_touchPos.x / _barWidth);
				if (idx != _currentScore)
				{
					UpdateScorePopup(idx);
				}
			}
			else
			{
				_scorePopup.alpha = NMMath.Merge(_scorePopup.alpha, 0.0f, 10.0f * FiredUpMain.time);
			}
		}
		else
		{
			_scorePopup.alpha = NMMath.Merge(_scorePopup.alpha, 0.0f, 10.0f * FiredUpMain.time);
		}
	}

	public bool HandleSingleTouchBegan(FTouch touch)
	{
		// GlobalToLocal gives coordinates about the graph's center; adding half the bounds moves
		// the origin to the lower-left corner for the bar index math.
		_touchPos = GlobalToLocal(touch.position);
		_touchPos.x += bounds.width * 0.5f;
		_touchPos.y += bounds.height * 0.5f;
		_touched = true;
		return true;
	}

	public void HandleSingleTouchMoved(FTouch touch)
	{
		_touchPos = GlobalToLocal(touch.position);
		_touchPos.x += bounds.width * 0.5f;
		_touchPos.y += bounds.height * 0.5f;
	}

	public void HandleSingleTouchEnded(FTouch touch)
	{
		_touched = false;
	}

	public void HandleSingleTouchCanceled(FTouch touch)
	{
		HandleSingleTouchEnded(touch);
	}
}
