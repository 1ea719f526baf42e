/*
 * Typed cache for stage-object components that adds nothing to MUComponentCache and only passes
 * its constructor arguments on.
 */
using UnityEngine;

/// <summary>
/// ステージオブジェクトのインスタンスキャッシュ. 取り出すと有効、戻すと無効になる.
/// </summary>
public class MUACStageObjectCache<T> : MUComponentCache<T> where T : Component
{
	public MUACStageObjectCache(Instantiate instantiate_, OnInstantiated onInstantiated_ = null, int size_ = 0) : base(instantiate_, onInstantiated_, size_) { }
}
