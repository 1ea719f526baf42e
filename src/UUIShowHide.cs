using UnityEngine;
using System;

#pragma warning disable 0108

/// <summary>
/// Show and Hide each return a bool and take a callback that receives a bool.
/// </summary>
public interface UUIShowHide {
	bool Show(Action<bool> completion);
	bool Hide(Action<bool> completion);
}
