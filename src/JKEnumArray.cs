/*
 * Fixed-size array indexed by enum values: each enum is boxed and unboxed to int for its slot, so
 * the enum must be int-backed and its values must fall within the array length.
 */
using System.Collections.Generic;

using System;

public class JKEnumArray<T , E>
{
	  private T[] _array;
	
		public JKEnumArray()
		{
				_array = new T[Enum.GetValues(typeof(E)).Length];
		}

	  public JKEnumArray(int size)
		{
				_array = new T[size];
		}

		public JKEnumArray(E size)
		{
				_array = new T[(int)(object)size];
		}

		public T this[E index]
		{
				get{ return _array[(int)(object)index]; }
				set{ _array[(int)(object)index] = value; }
		}

		public IEnumerator<T> GetEnumerator()
		{
				foreach(var data in _array){
					   yield return data;
				}
		}

		public void Clear()
		{
			 _array = new T[_array.Length];
		}
}
