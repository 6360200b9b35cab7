/// <summary>
/// Random numbers drawn from UnityEngine.Random, so one seed repeats a run.
/// </summary>
public static class NMRandom
{
	/// <summary>
	/// 0 to max.
	/// </summary>
	public static float Float(float max)
	{
		return UnityEngine.Random.Range(0.0f, max);
	}

	/// <summary>
	/// 0 to max - 1.
	/// </summary>
	public static int Int(int max)
	{
		return UnityEngine.Random.Range(0, max);
	}

	/// <summary>
	/// -1 to 1, for variances.
	/// </summary>
	public static float Neg()
	{
		return UnityEngine.Random.Range(-1.0f, 1.0f);
	}

	/// <summary>
	/// -1 or 1, each half the time.
	/// </summary>
	public static float PlusMin()
	{
		return UnityEngine.Random.value < 0.5f ? -1.0f : 1.0f;
	}

	public static float Range(float min, float max)
	{
		return UnityEngine.Random.Range(min, max);
	}
}
