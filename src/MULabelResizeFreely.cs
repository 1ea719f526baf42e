/*
 * A Text label that resizes its own RectTransform to its preferred text size on Awake and whenever
 * text is set, and can pass that size on to another RectTransform.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MULabelResizeFreely : Text
{
	[Serializable]
	public class AdjustLayout
	{
		public RectTransform target;
		public bool adjustSizeX = false;
		public bool adjustSizeY = false;
		public Vector2 sizeMin = Vector2.zero;
		public Vector2 sizeOffset = Vector2.zero;
		
		/// <summary>
		/// Adds sizeOffset, clamps each axis to sizeMin, then applies only the flagged axes. For
		/// example, size (100,20) with offset (10,10) and min (0,40) gives (110,40). With neither
		/// flag set, nothing changes.
		/// </summary>
		public void SetSize(Vector2 size)
		{
			size += sizeOffset;

			//  最小値より小さく設定されないようにする
			if (size.x < sizeMin.x)
			{
				size.x = sizeMin.x;
			}
			
			if (size.y < sizeMin.y)
			{
				size.y = sizeMin.y;
			}

			if (adjustSizeX && adjustSizeY)
			{
				target.sizeDelta = size;
			}
			else if (adjustSizeX)
			{
				target.SetWidth(size.x);
			}
			else if (adjustSizeY)
			{
				target.SetHeight(size.y);
			}
		}
	}
	
	public override string text
	{
		get { return base.text; }
		set
		{
			base.text = value;
			UpdateLayout();
		}
	}
	
	[SerializeField] AdjustLayout _adjustLayout;
		
	public AdjustLayout adjustLayout { get { return _adjustLayout; } }
	
	protected override void Awake()
	{
		base.Awake();
		UpdateLayout();
	}
	
	public void UpdateLayout()
	{
		Vector2 size = new Vector2(preferredWidth, preferredHeight);
		
		if (rectTransform.sizeDelta.Equals(size) == false)
		{
			rectTransform.sizeDelta = size;
			
			if (_adjustLayout != null)
			{
				_adjustLayout.SetSize(size);
			}
		}
	}
}
