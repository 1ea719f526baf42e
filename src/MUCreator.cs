/*
 * Factory that maps type names to System.Type and creates instances by name. The base class
 * creates them with Activator. The ScriptableObject subclass overrides only the protected
 * Create(Type), so both classes share the name lookup.
 */
using System.Collections.Generic;
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
/// 
/// mulib: system
/// 
/// インスタンスを生成するファクトリークラスです.
/// 
///////////////////////////////////////////////////////////////////////////////

public class MUCreatorTypes : Dictionary<string, System.Type>
{
}

public class MUCreator<T>
{
	private MUCreatorTypes _types;

	public MUCreator(MUCreatorTypes types)
	{
		_types = types;
	}
	public MUCreator(System.Type[] types)
	{
		_types = new MUCreatorTypes();
		foreach(var type in types)
		{
			// The key is the short type name without its namespace; two types with the same name
			// make Dictionary.Add throw ArgumentException.
			_types.Add(type.Name, type);
		}
	}
	
	public T Create(string name)
	{
		System.Type type;
		// An unregistered name returns default(T), which is null for reference types.
		if(_types.TryGetValue(name, out type))
		{
			return Create(type);
		}
		else { return default(T); }
	}
	
	protected virtual T Create(System.Type type)
	{
		// Activator needs a public parameterless constructor; the cast throws if the type is not a
		// T.
		return (T)System.Activator.CreateInstance(type);
	}
}

///////////////////////////////////////////////////////////////////////////////
/// 
/// mulib: system
/// 
/// ScriptableObject 用の生成クラスです.
/// 
///////////////////////////////////////////////////////////////////////////////
/// 

public class MUScriptableObjectCreator<T> : MUCreator<T> where T : ScriptableObject
{
	public MUScriptableObjectCreator(MUCreatorTypes types) : base(types)
	{
	}
	public MUScriptableObjectCreator(System.Type[] types) : base(types)
	{
	}
	
	protected override T Create(System.Type type)
	{
		// ScriptableObject instances are made through ScriptableObject.CreateInstance rather than
		// a constructor.
		return (T)ScriptableObject.CreateInstance(type);
	}
}
