// Stand-in for the Unity engine: UnityEngine.Canvas (no rendering; willRenderCanvases is raised by ForceUpdateCanvases and by the frame loop through SendWillRenderCanvases).
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public delegate void WillRenderCanvases();
		public static event WillRenderCanvases willRenderCanvases;

		internal static void SendWillRenderCanvases() => willRenderCanvases?.Invoke();
	}
}
