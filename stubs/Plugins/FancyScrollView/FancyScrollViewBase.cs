// Stand-in for the FancyScrollView plug-in: FancyScrollView<TData, TContext>, a scroll view whose child cells span the view and show the data around the scroll position, that position in the middle.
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
		int first = Mathf.CeilToInt(position - cells.Length / 2f);
		for (int n = 0; n < cells.Length; n++)
		{
			var cell = cells[n];
			int i = first + n;
			if (i < 0 || i >= cellData.Count)
			{
				cell.SetVisible(false);
				continue;
			}
			cell.DataIndex = i;
			cell.SetContext(context);
			cell.UpdateContent(cellData[i]);
			cell.SetVisible(true);
			cell.UpdatePosition(0.5f + (i - position) / cells.Length);
		}
	}
}
