/*
 * Base component for a UI panel that caches its CanvasGroup and object name. SetCanvasGroup
 * fetches them lazily, so group works even when it is read before Awake runs.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class MUBaseCanvas : MonoBehaviour
{
	protected CanvasGroup _group;
	private string _canvasName;
	public CanvasGroup group { get { return SetCanvasGroup(); } }
	public string canvasName { get { return _canvasName; } }
	private void Awake()
	{
		_group = GetComponent<CanvasGroup>();
		_canvasName = gameObject.name;
	}
	public CanvasGroup SetCanvasGroup()
	{
		if(_group == null)
		{
			_group = GetComponent<CanvasGroup>();
			_canvasName = gameObject.name;
		}
		return _group;
	}
	public virtual void SetButtonEnable(bool isEnable)
	{
		
	}
}
