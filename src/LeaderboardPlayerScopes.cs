/// <summary>
/// Two values with Global first, so an unset field of this type is Global.
/// </summary>
public enum LeaderboardPlayerScopes
{
	Global,
	Friends
}
