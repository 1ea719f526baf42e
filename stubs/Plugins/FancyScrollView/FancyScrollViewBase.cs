// Stand-in for the FancyScrollView plug-in: FancyScrollView<TData, TContext>, a scroll view that shows its data in its child cells.
using System.Collections.Generic;
using UnityEngine;

public class FancyScrollView<TData, TContext> : MonoBehaviour where TContext : class
{
	protected List<TData> cellData = new List<TData>();
	protected TContext context;

	float _currentPosition;

	protected virtual void Awake()
	{
	}

	protected void SetContext(TContext context)
	{
		this.context = context;
	}

	protected void UpdateContents()
	{
		UpdatePosition(_currentPosition);
	}

	protected void UpdatePosition(float position)
	{
		_currentPosition = position;
		var cells = GetComponentsInChildren<FancyScrollViewCell<TData, TContext>>(true);
		for (int i = 0; i < cells.Length; i++)
		{
			var cell = cells[i];
			if (i >= cellData.Count)
			{
				cell.SetVisible(false);
				continue;
			}
			cell.DataIndex = i;
			cell.SetContext(context);
			cell.UpdateContent(cellData[i]);
			cell.SetVisible(true);
			cell.UpdatePosition(i - position);
		}
	}
}
