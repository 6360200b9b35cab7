using System;
using System.Collections.Generic;

/// <summary>
/// Hands out objects made by the factory and takes them back for reuse. objects lists the ones
/// handed out and not yet put back.
/// </summary>
public class ObjectPool<T>
{
	public List<T> objects = new List<T>();

	private Func<T> _factory;
	private Stack<T> _free = new Stack<T>();

	/// <summary>
	/// count objects are made up front; more are made when the pool runs dry.
	/// </summary>
	public ObjectPool(Func<T> factory, int count = 0)
	{
		_factory = factory;

		for (int i = 0; i < count; i++)
		{
			_free.Push(factory());
		}
	}

	public T GetObject()
	{
		T obj = _free.Count > 0 ? _free.Pop() : _factory();
		objects.Add(obj);
		return obj;
	}

	/// <summary>
	/// An object not handed out (or already put back) is ignored.
	/// </summary>
	public void PutObject(T obj)
	{
		if (objects.Remove(obj))
		{
			_free.Push(obj);
		}
	}
}
