using System.Collections.Generic;
using Xunit;

public class ShuffleBagTests
{
	// Each round of Size() draws hands out every item exactly as often as it was added, in an
	// order that changes from round to round.
	[Fact]
	public void EachRoundHandsOutEveryItemOnce()
	{
		ShuffleBag<char> bag = new ShuffleBag<char>(new NMSeededRandom(7));
		bag.Add('a');
		bag.Add('b', 2);
		bag.Add('c', 3);
		HashSet<string> orders = new HashSet<string>();
		for (int round = 0; round < 10; round++)
		{
			char[] drawn = new char[bag.Size()];
			for (int i = 0; i < drawn.Length; i++)
				drawn[i] = bag.Next();
			orders.Add(new string(drawn));
			System.Array.Sort(drawn);
			Assert.Equal("abbccc", new string(drawn));
		}
		Assert.True(orders.Count > 1);
	}
}
