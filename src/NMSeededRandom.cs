using System;

/// <summary>
/// A random sequence of its own: the same seed always gives the same numbers.
/// </summary>
public class NMSeededRandom
{
	private Random _random;

	public NMSeededRandom(int seed)
	{
		_random = new Random(seed);
	}

	/// <summary>
	/// 0 to max - 1.
	/// </summary>
	public int Int(int max)
	{
		return _random.Next(max);
	}
}
