/// <summary>
/// Holds a survivor's id, sprite element, saved count, unlock flags and price.
/// </summary>
public class SurvivorInfo
{
	public string survivorId;
	public string element;
	public int saved;

	public bool unlocked;
	public bool unlockable;
	public int price;
}
