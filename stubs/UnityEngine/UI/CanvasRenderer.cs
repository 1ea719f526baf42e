// Stand-in for the Unity engine: UnityEngine.CanvasRenderer (required by UI graphics; draws nothing).
namespace UnityEngine
{
	public sealed class CanvasRenderer : Component { }
}
