/*
 * Exposes the skinned mesh renderer of a hand, as set in the inspector.
 */
using UnityEngine;

public class MUPuppetHand : MonoBehaviour
{
	[SerializeField]
	private SkinnedMeshRenderer _skinnedMeshRenderer;



	public SkinnedMeshRenderer skinnedMeshRenderer
	{
		get
		{
			return _skinnedMeshRenderer;
		}
	}
}
