// Stand-in for the Unity engine: immediate-mode drawing (GL, GUILayout); GL draws nothing, and OnGUI is called only when the host looks at the screen, its labels and buttons becoming lines.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GL
	{
		public const int TRIANGLE_STRIP = 5;
		public static bool invertCulling { get; set; }
		public static bool wireframe { get; set; }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public sealed class GUILayoutOption { }

	public static class GUILayout
	{
		internal static List<string> s_shown;

		public static void Label(string text, params GUILayoutOption[] options) => s_shown?.Add(text.Replace("\n", "\\n"));

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			s_shown?.Add("[" + text + "]");
			return false;
		}

		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
	}
}
