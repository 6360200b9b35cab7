/// <summary>
/// Selects ButtonExtra's kind; FreeGift, WatchVideo and Unlock get a green button, the rest red.
/// </summary>
public enum GameOverExtraButtons
{
	None,
	FreeGift,
	Gift,
	NextFreeGift,
	WatchVideo,
	Unlock,
	ToGo
}
