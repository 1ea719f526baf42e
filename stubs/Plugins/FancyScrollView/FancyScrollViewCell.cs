using UnityEngine;

/// <summary>
/// ScrollView のセルを表すクラス
/// </summary>
public class FancyScrollViewCell<TData, TContext> : MonoBehaviour where TContext : class
{
    /// <summary>
    /// データインデックス
    /// </summary>
    public int DataIndex { get; set; }

    /// <summary>
    /// Does nothing in this base class; a cell must override it to keep the context it is given.
    /// </summary>
    public virtual void SetContext(TContext context)
    {
    }

    /// <summary>
    /// ScrollView によって表示が更新されるときに呼ばれる処理
    /// </summary>
    public virtual void UpdateContent(TData itemData)
    {
    }

    /// <summary>
    /// スクロールコントローラーによって位置が更新されるときに呼ばれる処理
    /// </summary>
    public virtual void UpdatePosition(float position)
    {
    }

    /// <summary>
    /// View の表示状態を設定
    /// </summary>
    public virtual void SetVisible(bool visible)
    {
        // Deactivating the GameObject also stops this cell's Update until it is shown again.
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Update
    /// </summary>
    protected virtual void Update()
    {

    }
}

/// <summary>
/// Context をもたない FancyScrollViewCell
/// </summary>
public class FancyScrollViewCell<TData> : FancyScrollViewCell<TData, FancyScrollViewNullContext>
{
}
