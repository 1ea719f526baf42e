// Stand-in for the Unity engine: WWW, WWWForm and UnityEngine.Networking.UnityWebRequest, real HTTP through System.Net.Http, done on the frame after the answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal sealed class HttpAnswer
	{
		public long code;
		public byte[] body = new byte[0];
		public Dictionary<string, string> headers = new Dictionary<string, string>();
		public string error;
	}

	internal static class Http
	{
		static readonly HttpClient s_client = new HttpClient(new SocketsHttpHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };

		internal static Task<HttpAnswer> Send(string url, string method, byte[] body, Dictionary<string, string> headers, int timeoutSeconds)
		{
			if (url.StartsWith("file://") || (!url.Contains("://") && url.Length > 0))
				return Task.FromResult(ReadFile(url.StartsWith("file://") ? url.Substring(7) : url));
			return SendAsync(url, method, body, headers, timeoutSeconds);
		}

		static HttpAnswer ReadFile(string path)
		{
			path = Uri.UnescapeDataString(path);
			if (!File.Exists(path))
				return new HttpAnswer { error = "Couldn't open file " + path };
			return new HttpAnswer { code = 0, body = File.ReadAllBytes(path) };
		}

		static async Task<HttpAnswer> SendAsync(string url, string method, byte[] body, Dictionary<string, string> headers, int timeoutSeconds)
		{
			var answer = new HttpAnswer();
			try
			{
				using (var request = new HttpRequestMessage(new HttpMethod(method), url))
				using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds > 0 ? timeoutSeconds : 100)))
				{
					if (body != null)
						request.Content = new ByteArrayContent(body);
					foreach (var kv in headers)
						if (!request.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && request.Content != null)
						{
							request.Content.Headers.Remove(kv.Key);
							request.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
						}
					using (HttpResponseMessage response = await s_client.SendAsync(request, cts.Token).ConfigureAwait(false))
					{
						answer.code = (long)response.StatusCode;
						answer.body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						foreach (var h in response.Headers)
							answer.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (var h in response.Content.Headers)
							answer.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						if (!response.IsSuccessStatusCode)
							answer.error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (OperationCanceledException)
			{
				answer.error = "Request timeout";
			}
			catch (HttpRequestException e)
			{
				answer.error = "Cannot connect to destination host (" + e.Message + ")";
			}
			return answer;
		}

		internal static HttpAnswer Await(Task<HttpAnswer> task)
		{
			if (!task.Wait(TimeSpan.FromSeconds(120)))
				return new HttpAnswer { error = "Request timeout" };
			return task.Result;
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly List<WWW> s_pending = new List<WWW>();

		readonly Task<HttpAnswer> _task;
		HttpAnswer _answer;

		public WWW(string url) : this(url, null, new Dictionary<string, string>()) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			_task = Http.Send(url, postData == null ? "GET" : "POST", postData, headers ?? new Dictionary<string, string>(), 0);
			s_pending.Add(this);
		}

		/// <summary>
		/// version and crc are ignored and nothing is cached, so each call downloads again; Unity
		/// keeps the bundle in its cache by version and checks the CRC.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url);

		internal static void CompletePending()
		{
			WWW[] pending = s_pending.ToArray();
			s_pending.Clear();
			foreach (WWW w in pending)
				w._answer = Http.Await(w._task);
		}

		internal static void Reset() => s_pending.Clear();

		public string url { get; }
		public bool isDone => _answer != null;
		/// <summary>
		/// Progress is only 0 or 1 here, while Unity reports partial progress during the download.
		/// </summary>
		public float progress => isDone ? 1f : 0f;
		public override bool keepWaiting => !isDone;
		public string error => _answer?.error;
		public byte[] bytes => _answer?.body ?? new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		public AssetBundle assetBundle => isDone && error == null ? AssetBundle.LoadFromMemory(bytes) : null;
		/// <summary>
		/// The clip is an empty AudioClip named after the URL, with none of the downloaded sound;
		/// Unity builds it from the downloaded data.
		/// </summary>
		public AudioClip audioClip => new AudioClip { name = Path.GetFileNameWithoutExtension(url) };

		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(url) };
				t.LoadImage(bytes);
				return t;
			}
		}

		public void Dispose() => s_pending.Remove(this);
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		byte[] _data;
		public bool isDone { get; private set; }
		public string text => _data == null ? null : Encoding.UTF8.GetString(_data);
		internal virtual void Receive(byte[] bytes, string url)
		{
			_data = bytes;
			isDone = true;
		}
		public void Dispose() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	public class UploadHandler : IDisposable
	{
		public byte[] data { get; protected set; }
		public string contentType { get; set; }
		public void Dispose() { }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { this.data = data; }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

		public const string kHttpVerbPOST = "POST";

		static readonly List<UnityWebRequest> s_pending = new List<UnityWebRequest>();

		readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
		Task<HttpAnswer> _task;
		HttpAnswer _answer;
		UnityWebRequestAsyncOperation _operation;

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public string url { get; set; }
		public string method { get; set; }
		/// <summary>
		/// A timeout of zero, the default, gives a 100-second limit in this stub, while in Unity
		/// zero means no timeout.
		/// </summary>
		public int timeout { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public string error => _answer == null ? null : _answer.error;
		public bool isNetworkError => _answer != null && _answer.code == 0 && _answer.error != null;
		public bool isHttpError => _answer != null && _answer.code >= 400;

		public void SetRequestHeader(string name, string value) => _headers[name] = value;

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (_operation != null)
				return _operation;
			var headers = new Dictionary<string, string>(_headers);
			if (uploadHandler?.contentType != null && !headers.ContainsKey("Content-Type"))
				headers["Content-Type"] = uploadHandler.contentType;
			_task = Http.Send(url, method, uploadHandler?.data, headers, timeout);
			_operation = new UnityWebRequestAsyncOperation { webRequest = this };
			s_pending.Add(this);
			return _operation;
		}

		internal static void CompletePending()
		{
			UnityWebRequest[] pending = s_pending.ToArray();
			s_pending.Clear();
			foreach (UnityWebRequest r in pending)
			{
				r._answer = Http.Await(r._task);
				r.downloadHandler?.Receive(r._answer.body, r.url);
				r._operation.Finish();
			}
		}

		internal static void Reset() => s_pending.Clear();

		/// <summary>
		/// Dispose only drops a pending request, so its answer is never read and its operation
		/// never finishes; Unity's Dispose aborts the request and frees it.
		/// </summary>
		public void Dispose() => s_pending.Remove(this);
	}
}
