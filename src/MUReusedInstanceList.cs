/*
 * Fixed pool that calls the factory once per slot up front. Get wraps any integer, including
 * negatives, onto the pool, so indices that differ by the capacity share one instance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MUReusedInstanceList<T>
{
	public delegate T Instantiate();

	private List<T> _list = new List<T>();

	public MUReusedInstanceList(MUReusedInstanceList<T>.Instantiate instantiate_, int capacity_)
	{
		for(int i = 0; i < capacity_; ++i)
		{
			_list.Add(instantiate_());
		}
	}

	public int capacity
	{
		get
		{
			return _list.Count;
		}
	}

	public T Get(int p)
	{
		return _list[GetIndex(p)];
	}

	private int GetIndex(int p)
	{
		return GetIndex(p, _list.Count);
	}

	private int GetIndex(int p, int cc)
	{
		// With capacity 5, p = -1 gives (-1 + 5) % 5 = 4 and p = 7 gives 2; a capacity of 0 makes
		// this divide by zero.
		return (p < 0) ? (p + ((-p / cc) + 1) * cc) % cc : p % cc;
	}

	public IEnumerator<T> GetEnumerator()
	{
		foreach(var instance in _list)
		{
			yield return instance;
		}
	}
}
