using UnityEngine;

/// <summary>
/// Progress toward one achievement, saved by LocalAchievements.
/// </summary>
public class LocalAchievement
{
	public Achievements achievementId;
	public int valueNeeded;
	public int valueCurrent;
	public float percentageReported;

	/// <summary>
	/// Percent of valueNeeded reached, capped at 100.
	/// </summary>
	public float CalcPercentage()
	{
		return Mathf.Min(100.0f, valueCurrent * 100.0f / valueNeeded);
	}
}
