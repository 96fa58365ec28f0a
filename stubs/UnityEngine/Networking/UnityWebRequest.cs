// Stand-in for UnityEngine.Networking (UnityWebRequest, its handlers) and WWW: real HTTP over HttpClient, finished off the main thread, awaited by coroutines
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public abstract class UploadHandler
	{
		internal byte[] _data;
		public byte[] data { get { return _data; } }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { _data = data; }
	}

	public class DownloadHandler
	{
		internal byte[] _data;
		public string text { get { return _data == null ? null : Encoding.UTF8.GetString(_data); } }
		internal virtual void Received() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	// the picture is not decoded: the texture is an empty placeholder
	public sealed class DownloadHandlerTexture : DownloadHandler
	{
		public Texture2D texture { get; private set; }
		internal override void Received() { texture = new Texture2D(); }
	}

	public sealed class UnityWebRequestAsyncOperation : AsyncOperation { }

	public static class UnityWebRequestTexture
	{
		public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() }; }
	}

	public class UnityWebRequest
	{
		static readonly HttpClient _client = new HttpClient();
		readonly Dictionary<string, string> _headers = new Dictionary<string, string>();

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public string url { get; set; }
		public string method { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public long responseCode { get; private set; }
		public string error { get; private set; }
		/// <summary>
		/// Unity also has isHttpError; here a response of 400 or more only sets error and
		/// responseCode.
		/// </summary>
		public bool isNetworkError { get; private set; }
		public bool isDone { get; private set; }

		public void SetRequestHeader(string name, string value) { _headers[name] = value; }

		public UnityWebRequestAsyncOperation Send()
		{
			var op = new UnityWebRequestAsyncOperation();
			Task.Run(() => Run(op));
			return op;
		}

		async Task Run(UnityWebRequestAsyncOperation op)
		{
			try
			{
				using (var request = new HttpRequestMessage(new HttpMethod(method), url))
				{
					if (uploadHandler != null) request.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
					foreach (var h in _headers)
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						{
							request.Content.Headers.Remove(h.Key);
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					using (var response = await _client.SendAsync(request))
					{
						responseCode = (long)response.StatusCode;
						var bytes = await response.Content.ReadAsByteArrayAsync();
						if (downloadHandler != null) { downloadHandler._data = bytes; downloadHandler.Received(); }
						if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				isNetworkError = true;
				error = e.InnerException?.Message ?? e.Message;
			}
			isDone = true;
			Thread.MemoryBarrier();
			// This runs on a worker thread from Task.Run, so completed handlers run off the main
			// thread, unlike Unity, which raises completed on the main thread.
			op.Complete();
		}
	}
}

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		readonly Networking.UnityWebRequest _request;

		public WWW(string url)
		{
			_request = new Networking.UnityWebRequest(url, "GET") { downloadHandler = new Networking.DownloadHandlerTexture() };
			_request.Send();
		}

		public override bool keepWaiting { get { return !_request.isDone; } }
		public string error { get { return _request.isDone ? _request.error : null; } }
		public Texture2D texture { get { return ((Networking.DownloadHandlerTexture)_request.downloadHandler).texture; } }
	}
}
