/// <summary>
/// Low comes first, so an unset field of this type is Low.
/// </summary>
public enum QualityLevel
{
	Low,
	High
}
