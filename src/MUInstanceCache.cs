/*
 * Object pool built on two MUCList lists: idle nodes sit in _free and handed-out nodes in _used.
 * SafePop moves a node from free to used, or creates a new one when none is free. Release moves it
 * back. Callers must keep the returned node to release it. The GameObject and Component variants
 * deactivate pooled objects and activate them on pop.
 */
using System.Collections.Generic;
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
/// 
/// mulib: system
/// 
/// インスタンスキャッシュです.
/// 要求が来た時点で新しいインスタンスが生成されます.
/// 
///////////////////////////////////////////////////////////////////////////////

public class MUGameObjectCache : MUInstanceCache<GameObject>
{
	public MUGameObjectCache(Instantiate instantiate_, OnInstantiated onInstantiated_ = null, int size_ = 0) : base(instantiate_, onInstantiated_, size_) { }
	
	protected override void OnInstantiate( MUCList<GameObject>.Item item )
	{
		base.OnInstantiate( item );
		// New pooled objects start inactive, both those made up front and those made on demand.
		item.value.SetActive(false);
	}
	
	public override MUCList<GameObject>.Item SafePop()
	{
		var item = base.SafePop();
		// Activated after the base pop, whether the node was reused or newly created.
		item.value.SetActive(true);
		return item;
	}

	public override void Release( MUCList<GameObject>.Item item )
	{
		base.Release( item );
		// Deactivation runs after the base call, whether or not the base moved the node.
		item.value.SetActive(false);
	}
}

public class MUComponentCache< T > : MUInstanceCache< T > where T : Component
{
	public MUComponentCache(Instantiate instantiate_, OnInstantiated onInstantiated_ = null, int size_ = 0) : base(instantiate_, onInstantiated_, size_) { }
	
	protected override void OnInstantiate( MUCList< T >.Item item )
	{
		base.OnInstantiate( item );
		// Same scheme as MUGameObjectCache, applied to the component's GameObject.
		item.value.gameObject.SetActive(false);
	}
	
	public override MUCList< T >.Item SafePop()
	{
		var item = base.SafePop();
		item.value.gameObject.SetActive(true);
		return item;
	}

	public override void Release( MUCList< T >.Item item )
	{
		base.Release( item );
		item.value.gameObject.SetActive(false);
	}
}

public class MUInstanceCache< T > : UUIObject
{
	// 型
	public delegate T Instantiate();
	public delegate void OnInstantiated(MUCList< T >.Item item);

	private Instantiate	_instantiate	= null;
	private OnInstantiated	_onInstantiated	= null;
	
	/// <summary>
	/// _free holds idle nodes and _used holds handed-out nodes; a node is moved between them, never
	/// copied.
	/// </summary>
	private MUCList< T >	_free 	= new MUCList< T >();
	private MUCList< T >	_used	= new MUCList< T >();

	public MUInstanceCache(Instantiate instantiate_, OnInstantiated onInstantiated_ = null, int size_ = 0)
	{
		_instantiate	= instantiate_;
		_onInstantiated	= onInstantiated_;
		Add( size_ );
	}

	/// <summary>
	/// Afterwards the lists are null, so the cache cannot be used again.
	/// </summary>
	public void Cleanup()
	{
		_free	= null;
		_used	= null;
		_instantiate = null;
		_onInstantiated	= null;
	}
	
	public void Resize( int size )
	{
		// Forgets every current node, then creates size new idle instances; the old instances are
		// not destroyed here.
		_free.Clear();
		_used.Clear();
		Add( size );
	}

	private void Add( int size )
	{
		for(int i = 0; i < size; i++)
		{
			var item = _free.Add( _instantiate() );
			OnInstantiate( item );
		}
	}
	
	protected virtual void OnInstantiate( MUCList< T >.Item item )
	{
		if(_onInstantiated != null)
		{
			_onInstantiated(item);
		}
	}
	
	public virtual MUCList< T >.Item SafePop()
	{
		// 解放リストから取得.
		var item	= _free.PopFirst();

		// 無い場合は生成した上で使用中に追加
		if( item == null )
		{
			item = _used.Add(_instantiate());
			// A freshly made instance also goes through OnInstantiate, so the callback and the
			// subclasses' setup apply to it as well.
			OnInstantiate( item );
		}
		else
		{
			item	= _used.Add( item );
		}

		return item;
	}

	public T SafePopValue()
	{
		var item	= SafePop();
		
		return item.value;
	}

	public virtual void Release( MUCList< T >.Item item )
	{
		// 使用中から捨てられた場合にだけ追加処理.
		if( _used.Remove( item ) != null )
		{
			_free.Add(item);
		}
	}
}
