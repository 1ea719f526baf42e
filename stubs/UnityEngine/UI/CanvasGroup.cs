// Stand-in for the Unity engine: UnityEngine.CanvasGroup (alpha, interactable, blocksRaycasts for its children; no rendering).
namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] bool m_BlocksRaycasts = true;
		[SerializeField] bool m_IgnoreParentGroups;

		public float alpha { get => m_Alpha; set => m_Alpha = value; }
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
		public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
	}
}
