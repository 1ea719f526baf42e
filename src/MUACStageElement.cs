using System;
using Weltavan.ActionPart.Stage;

/// <summary>
/// ステージの部品. キャッシュから取り出して使い、Deactive でキャッシュに戻る.
/// </summary>
public class MUACStageElement : MUACStageObject
{
	public event Action<MUACStageElement> onRelease;

	public virtual ElementType elementType
	{
		get { return ElementType.None; }
	}

	public virtual float length
	{
		get { return 0.0f; }
	}

	protected virtual void OnRelease()
	{
	}

	/// <summary>
	/// Does nothing on an element that is already back in its cache (inactive).
	/// </summary>
	public void Deactive()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		OnRelease();
		if (onRelease != null)
		{
			onRelease(this);
		}
	}
}
