using System;
using UnityEngine;

/// <summary>
/// The in-game achievements list, shown when the platform's own list is not available: each local
/// achievement's text with its progress in percent, completed ones highlighted.
/// </summary>
public class DialogAchievements : Dialog
{
	public DialogAchievements() : base("DialogAchievements")
	{
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;

		FSpacer spacer = AddContentSpacer(Defines.GUI_SPACING * 4);

		float lineWidth = Futile.screen.width - Defines.GUI_SPACING * 12;

		foreach (Achievements achievementId in Enum.GetValues(typeof(Achievements)))
		{
			LocalAchievement achievement = LocalAchievements.instance.GetAchievement(achievementId);
			Color color = achievement.CalcPercentage() >= 100f ? Defines.TEXT_HIGHSCORE_COLOR : Defines.TEXT_COLOR;

			// Text on the left, progress on the right; the text is narrowed to leave room for it.
			FLabel labelProgress = new FLabel("Font", Mathf.FloorToInt(achievement.CalcPercentage()) + "%");
			labelProgress.color = color;
			labelProgress.anchorX = 1f;
			labelProgress.x = lineWidth * 0.5f;

			FLabel labelText = new FLabel("Font", LocalAchievements.instance.GetAchievementText(achievementId));
			labelText.color = color;
			labelText.anchorX = 0f;
			labelText.x = -lineWidth * 0.5f;
			Effects.ScaleToFitWidth(labelText, lineWidth - labelProgress.textRect.width - Defines.GUI_SPACING * 2);

			FSpacer line = new FSpacer(FSpacerType.Horizontal, false);
			line.AddStaticChild(labelText);
			line.AddStaticChild(labelProgress);
			line.width = lineWidth;
			line.height = labelProgress.textRect.height;
			spacer.AddChild(line);
		}

		AddPanel(spacer, TextManager.GetInstance().GetText("ACHIEVEMENTS"));
	}
}
