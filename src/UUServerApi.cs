using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Posts each api's json to its fullPath and hands the answer's root object to PreReadResponse,
/// then to the api. An array of apis runs one after another; a network error (code -1 no
/// connection, -2 HTTP error, -3 unreadable answer) holds the sequence until Retry.
/// </summary>
public abstract class UUServerApi : MonoBehaviour
{
	public enum InvokeSequenceMode
	{
		Serial,
	}

	public delegate void OnResponse(IApi api, Response response);

	public interface IApi
	{
		string name { get; }
		string basePath { get; }
		string fullPath { get; }
		string json { get; }
		InvokeSequenceMode sequenceMode { get; }
		void OnSend();
		void Completion(Response response, Action completion);
		void OnResponse(Response response);
	}

	public class Response
	{
		private UUServerApi _owner;
		private IApi _api;
		private OnResponse _completion;
		private int _timeout;
		private int _code;
		private Dictionary<string, object> _rootData;

		public Response(UUServerApi owner, IApi api, OnResponse completion, int timeout, int code, object data, Dictionary<string, object> rootData)
		{
			_owner = owner;
			_api = api;
			_completion = completion;
			_timeout = timeout;
			_code = code;
			this.data = data;
			_rootData = rootData ?? new Dictionary<string, object>();
		}

		public int code
		{
			get { return _code; }
		}

		public object data { get; set; }

		public Dictionary<string, object> rootData
		{
			get { return _rootData; }
		}

		/// <summary>
		/// Sends the same api again; its answer goes the way this one went.
		/// </summary>
		public void Retry()
		{
			_api.OnSend();
			_owner.Send(_api, _completion, _timeout);
		}
	}

	protected abstract string basePath { get; }

	protected abstract string authorization { get; }

	protected abstract bool hasEncrypt { get; }

	protected virtual void Awake()
	{
	}

	protected virtual string JsonToSendJson(string json)
	{
		return json;
	}

	/// <summary>
	/// Null stops the answer here: whoever returns null sends it on later (RetryWWW).
	/// </summary>
	protected virtual Response PreReadResponse(IApi api, Dictionary<string, object> jsonDictionary, OnResponse completion)
	{
		object data;
		jsonDictionary.TryGetValue("data", out data);
		return new Response(this, api, completion, 0, PRITALIX.SafeValue.GetInt(jsonDictionary, "code", -3), data, jsonDictionary);
	}

	public void InvokeWWW(IApi api, Action onCompletion = null, int timeout = 0)
	{
		InvokeNext(new IApi[] { api }, 0, onCompletion, timeout);
	}

	public void InvokeWWW(IApi[] apis, Action onCompletion = null)
	{
		InvokeNext(apis, 0, onCompletion, 0);
	}

	/// <summary>
	/// Sends the api again without a new OnSend, its answer going to completion.
	/// </summary>
	public void RetryWWW(IApi api, OnResponse completion)
	{
		Send(api, completion, 0);
	}

	private void InvokeNext(IApi[] apis, int index, Action onCompletion, int timeout)
	{
		if (index >= apis.Length)
		{
			if (onCompletion != null)
			{
				onCompletion();
			}
			return;
		}
		IApi api = apis[index];
		api.OnSend();
		Send(api, delegate(IApi answered, Response response)
		{
			answered.OnResponse(response);
			if (response.code >= 0)
			{
				answered.Completion(response, delegate
				{
					InvokeNext(apis, index + 1, onCompletion, timeout);
				});
			}
		}, timeout);
	}

	private void Send(IApi api, OnResponse completion, int timeout)
	{
		StartCoroutine(SendCoroutine(api, completion, timeout));
	}

	private IEnumerator SendCoroutine(IApi api, OnResponse completion, int timeout)
	{
		UnityWebRequest request = new UnityWebRequest(api.fullPath, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonToSendJson(api.json))));
		request.timeout = timeout;
		request.SetRequestHeader("Content-Type", "application/json; charset=utf-8");
		string auth = authorization;
		if (auth != null)
		{
			request.SetRequestHeader("Authorization", auth);
		}
		yield return request.SendWebRequest();

		Response response;
		if (request.isNetworkError)
		{
			response = new Response(this, api, completion, timeout, -1, request.error, null);
		}
		else if (request.isHttpError)
		{
			response = new Response(this, api, completion, timeout, -2, request.error, null);
		}
		else
		{
			Dictionary<string, object> root = MiniJSON.Json.Deserialize(request.downloadHandler.text) as Dictionary<string, object>;
			if (root == null)
			{
				response = new Response(this, api, completion, timeout, -3, "不正な応答です。", null);
			}
			else
			{
				response = PreReadResponse(api, root, completion);
			}
		}
		request.Dispose();
		if (response != null)
		{
			completion(api, response);
		}
	}
}
