/*
 * Downloads an image with WWW inside a coroutine and reports once through the callback: the
 * texture with true on success, or null with false on an error or after five seconds.
 */
using System;
using System.Collections;
using UnityEngine;
public static class HttpTexture
{
		private const float TIME_OUT_TIME = 5.0f;
		private static readonly string TIME_OUT_KEY = "timeOut";
		private static bool IsSuccess(string errMessage)
		{
				return string.IsNullOrEmpty(errMessage);
		}

		public static IEnumerator ReceiveTexture(string url, System.Action<Texture , bool> completion)
		{
				// The deadline uses real time since startup, so it is not affected by
				// Time.timeScale.
				float endTime = Time.realtimeSinceStartup + TIME_OUT_TIME;
				using (var www = new WWW(url)) {

						while (!www.isDone || www.progress < 0.9f) {
								if (Time.realtimeSinceStartup > endTime){
										completion(null , false);
										yield break;
								}

								yield return null;
						}

						if (IsSuccess(www.error)) {
								completion(www.texture , true);
						}
						else{
								completion(null , false);
						}
				}
		}
}
