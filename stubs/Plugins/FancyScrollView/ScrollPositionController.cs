// Stand-in for the FancyScrollView plug-in: ScrollPositionController, the scroll position over the data count.
using System;
using UnityEngine;

public class ScrollPositionController : MonoBehaviour
{
	Action<float> _onUpdatePosition;
	int _dataCount;

	public void OnUpdatePosition(Action<float> onUpdatePosition)
	{
		_onUpdatePosition = onUpdatePosition;
	}

	public void SetDataCount(int dataCount)
	{
		_dataCount = dataCount;
	}

	public void SnapTo(int index)
	{
		float position = Mathf.Clamp(index, 0, Mathf.Max(0, _dataCount - 1));
		if (_onUpdatePosition != null) _onUpdatePosition(position);
	}
}
