// Stand-in for the Unity engine: UnityEngine.Canvas (no rendering; willRenderCanvases is raised by ForceUpdateCanvases and by the frame loop through SendWillRenderCanvases).
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public delegate void WillRenderCanvases();
		public static event WillRenderCanvases willRenderCanvases;

		[SerializeField] RenderMode m_RenderMode;
		[SerializeField] int m_SortingOrder;
		[SerializeField] bool m_OverrideSorting;
		Camera _worldCamera;

		public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
		public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
		public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }
		public Camera worldCamera { get => _worldCamera; set => _worldCamera = value; }
		public float scaleFactor { get; set; } = 1f;
		public float referencePixelsPerUnit { get; set; } = 100f;

		public static void ForceUpdateCanvases() => SendWillRenderCanvases();
		internal static void SendWillRenderCanvases() => willRenderCanvases?.Invoke();
	}
}
