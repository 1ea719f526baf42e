/*
 * One slide in the tutorial strip: it exposes its raw image's texture and passes onNext and onPrev
 * subscriptions to the flick component's UnityEvents, so the listeners are stored there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MUTutorialSlideImage : MonoBehaviour
{
	[SerializeField]
	private RawImage _image;
	[SerializeField]
	private MUUIFlickSlide _flickAction;

	public event UnityAction onNext { add { _flickAction.onNext.AddListener(value); } remove { _flickAction.onNext.RemoveListener(value); } }
	public event UnityAction onPrev { add { _flickAction.onPrev.AddListener(value); } remove { _flickAction.onPrev.RemoveListener(value); } }

	public Texture texture { get { return _image.texture; } set { _image.texture = value; } }
}
