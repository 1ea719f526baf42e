// Stand-in for the Unity engine: UnityEngine.Canvas (no rendering; willRenderCanvases is raised by ForceUpdateCanvases and by the frame loop through SendWillRenderCanvases).
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public delegate void WillRenderCanvases();
		public static event WillRenderCanvases willRenderCanvases;

		[SerializeField] bool m_OverrideSorting;

		public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }

		internal static void SendWillRenderCanvases() => willRenderCanvases?.Invoke();
	}
}
