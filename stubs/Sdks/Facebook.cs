// Stand-in for the Facebook SDK (Facebook.Unity): init succeeds, every login is refused, nobody is logged in
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET }

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }

	class Result : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get { return null; } }
		public string UserId { get; private set; }
	}

	public static class FB
	{
		public static bool IsLoggedIn { get { return false; } }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
		{
			Debug.Log("FB: initialised");
			onInitComplete?.Invoke();
		}

		/// <summary>
		/// Both logins answer at once as cancelled, unlike the real SDK, whose login can succeed.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { Refuse(permissions, callback); }

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { Refuse(permissions, callback); }

		static void Refuse(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Debug.Log("FB: login (" + string.Join(",", permissions) + ") refused");
			callback?.Invoke(new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" });
		}

		public static void LogOut() { }

		/// <summary>
		/// Always an error and no Graph API call, unlike the real SDK.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			callback?.Invoke(new Result { Error = "Not logged in" });
		}
	}
}
