/*
 * Forwards each static Show overload to a new MUUIWebView from GetUIWebView, which closes any open
 * one first, and passes null for the parameters that overload does not take.
 */
using System;
using UnityEngine;

public class MUWebView {

	/// <summary>
	/// Exposes the live instance, which is null when none is open.
	/// </summary>
	static public MUUIWebView uiWebView { get { return MUUIWebView.uiWebView; } }

	static public void Show (MUUIWebView.Type type, int top, int left, int bottom, int right, Action loadCompleteAction, Action closeAction) 
	{
		MUUIWebView.GetUIWebView ().Show (type, top, left, bottom, right, loadCompleteAction, closeAction, null, null);
	}

	static public void Show (MUUIWebView.Type type, int top, int left, int bottom, int right, Action loadCompleteAction, Action closeAction, string requestJson) 
	{
		MUUIWebView.GetUIWebView ().Show (type, top, left, bottom, right, loadCompleteAction, closeAction, null, requestJson);
	}

	static public void Show (MUUIWebView.Type type, int top, int left, int bottom, int right, Action loadCompleteAction, Action closeAction, Action<UniWebViewMessage> receivedMessage) 
	{
		MUUIWebView.GetUIWebView ().Show (type, top, left, bottom, right, loadCompleteAction, closeAction, receivedMessage, null);
	}

	static public void Show (Action loadCompleteAction, Action closeAction, string url, Vector2 size) 
	{
		// Opens a URL centered in the 1920x1080 layout at the given size, with no message
		// callback.
		MUUIWebView.GetUIWebView ().ShowDirectURL (size,loadCompleteAction, closeAction, null, url);
	}
}
