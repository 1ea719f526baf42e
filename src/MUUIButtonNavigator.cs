using UnityEngine;

/// <summary>
/// The tutorial's highlight around a button: clipRect is the button's rect in this object's local
/// space, and naviVisible shows or hides the pointing mark.
/// </summary>
public class MUUIButtonNavigator : MonoBehaviour
{
	[SerializeField]
	private RectTransform _clip;
	[SerializeField]
	private GameObject _navi;

	public Rect clipRect {
		set {
			_clip.localPosition = value.center;
			_clip.sizeDelta = value.size;
		}
	}

	public bool naviVisible {
		set { _navi.SetActive(value); }
	}
}
