/// <summary>
/// Plain data for one leaderboard entry: rank, raw and formatted score, player identity, board and
/// scope.
/// </summary>
public class Score
{
	public int rank;
	public long score;
	public string formattedScore;
	public string alias;
	public string playerId;
	public Leaderboards leaderboard;
	public LeaderboardPlayerScopes scope;
}
