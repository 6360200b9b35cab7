using System.Collections.Generic;
using Xunit;

public class ObjectPoolTests
{
	// A put-back object is handed out again before a new one is made; objects lists only those
	// out; putting back one that is not out does nothing.
	[Fact]
	public void PutBackObjectsAreReused()
	{
		int made = 0;
		ObjectPool<List<int>> pool = new ObjectPool<List<int>>(() => { made++; return new List<int>(); }, 2);
		List<int> a = pool.GetObject();
		List<int> b = pool.GetObject();
		Assert.Equal(2, made);
		Assert.Equal(new[] { a, b }, pool.objects);

		pool.PutObject(a);
		pool.PutObject(a);
		Assert.Equal(new[] { b }, pool.objects);
		Assert.Same(a, pool.GetObject());
		Assert.NotSame(a, pool.GetObject());
		Assert.Equal(3, made);
		Assert.Equal(3, pool.objects.Count);
	}
}
