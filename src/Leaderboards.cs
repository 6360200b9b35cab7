/// <summary>
/// The only leaderboard, Best_Score, which is also this type's default value.
/// </summary>
public enum Leaderboards
{
	Best_Score
}
