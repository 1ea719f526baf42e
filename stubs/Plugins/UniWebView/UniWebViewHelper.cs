// Stand-in for the UniWebView plug-in: UniWebViewHelper, the screen size in points.
using UnityEngine;

public static class UniWebViewHelper
{
	public static int screenWidth { get { return Screen.width; } }
	public static int screenHeight { get { return Screen.height; } }
}
