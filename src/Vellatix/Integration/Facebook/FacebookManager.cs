/*
 * Wraps the Facebook SDK in a persistent singleton. It runs FB.Init on Start and logs in with read
 * or publish permissions. After each successful login, it reads the user's id, then their name and
 * picture. A PlayerPrefs flag records that the user was logged in, so a later launch with no live
 * session asks for login again. Pictures are found by a Graph API call and then downloaded in a
 * coroutine, with textures cached by id. Results go back through AsyncCallback delegates that
 * carry an AsyncResult.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using Vellatix.Duels;

namespace Vellatix {
	public class FacebookManager : MonoBehaviour {
		const string FacebookLoggedKey = "Facebook_Logged";
		/// <summary>
		/// Raised only after the name request succeeds and App registration calls back, not when
		/// the login response arrives.
		/// </summary>
		public static event Action AfterLogin;

		string _status = "Ready";
		string _lastResponse;
		static FacebookManager _instance;

		string _userId;
		string _userName;
		Texture2D _userPicture;
		
		Dictionary<string, Texture2D> _texturesCache = new Dictionary<string, Texture2D>();

		/// <summary>
		/// When no instance is alive, AddComponent runs Awake right away, which sets _instance, so
		/// the getter returns the new component.
		/// </summary>
		public static FacebookManager instance {
			get {
				if(!_instance) {
					var go = new GameObject("@FacebookManager");
					go.AddComponent<FacebookManager>();
				}
				return _instance;
			}
		}

		public bool isLoggedIn { get { return FB.IsLoggedIn; } }

		void Awake() {
			// A later copy destroys its own GameObject, so the first manager stays the instance.
			if(_instance) {
				DestroyImmediate(gameObject); // Destroy duplicate
				return;
			}
			_instance = this;
			DontDestroyOnLoad(gameObject);
			gameObject.name = "@FacebookManager";
		}

		void Start() {
			Init();
		}

		public void Init() {
			FB.Init(() =>
				{
					Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
					if(FB.IsLoggedIn) {
						ReadProfile();
					} else if(PlayerPrefs.GetInt(FacebookLoggedKey, 0) == 1) {
						Login(null); // Make a call to re-auth if the user leaves the game without logging out
					}
				},
				isGameShown =>
				{
					Debug.Log("Is game showing? " + isGameShown);
				}
			);
		}

		void ReadProfile() {
			Debug.Log("FB: Login succefull");

			PlayerPrefs.SetInt(FacebookLoggedKey, 1);
			PlayerPrefs.Save();

			// Needs a current access token. This method is reached only when FB.IsLoggedIn is true
			// or after a successful login response.
			_userId = AccessToken.CurrentAccessToken.UserId;
			Debug.Log("FB: ID:" + _userId);

			GetName(_userId, result => result.Check(() => {
				_userName = result.result;
				Debug.Log("FB: User Name:" + _userName);
				// Registration waits for the name, because it needs both the id and the name.
				App.instance.RegisterFacebook(_userId, _userName, () => AfterLogin.SafeInvoke());
			}));

			GetPicture(_userId, result => result.Check(() => {
					Debug.Log("FB: User Picture loaded");
					_userPicture = result.result;
			}));
		}

		public void Login(AsyncCallback<bool> callback = null) {
			var permissions = new List<string>();
			permissions.Add("public_profile");
			FB.LogInWithReadPermissions(permissions, CreateHandleResult(callback));
		}

		public void LoginForPublish(AsyncCallback<bool> callback = null) {
			var permissions = new List<string>();
			permissions.Add("publish_actions");
			FB.LogInWithPublishPermissions(permissions, CreateHandleResult(callback));
		}

		/// <summary>
		/// Builds one handler shared by both login kinds. The callback may be null, since Return
		/// and Error do nothing on a null delegate.
		/// </summary>
		FacebookDelegate<ILoginResult> CreateHandleResult(AsyncCallback<bool> callback) {
			return result =>
				{
					if(result == null) {
						_lastResponse = "Null Response\n";
						Debug.Log(_lastResponse);
						callback.Return(false);
						return;
					}
					if (!String.IsNullOrEmpty(result.Error)) {
						_status = "Error - Check log for details";
						_lastResponse = "Error Response:\n" + result.Error;
						Debug.Log(result.Error);
						callback.Error(result.Error);
					} else if (result.Cancelled) {
						_status = "Cancelled - Check log for details";
						_lastResponse = "Cancelled Response:\n" + result.RawResult;
						Debug.Log(result.RawResult);
						callback.Return(false);
					} else if (!String.IsNullOrEmpty(result.RawResult)) {
						_status = "Success - Check log for details";
						_lastResponse = "Success Response:\n" + result.RawResult;
						Debug.Log("FB: Login response received");
						ReadProfile();
						callback.Return(true);
					} else {
						_lastResponse = "Empty Response\n";
						Debug.Log(_lastResponse);
						callback.Return(false);
					}
				};
		}

		public void Logout() {
			FB.LogOut();

			PlayerPrefs.SetInt(FacebookLoggedKey, 0);
			PlayerPrefs.Save();
		}

		void GetName(string id, AsyncCallback<string> callback) {
			FB.API("/" + id + "?fields=name", HttpMethod.GET, result =>
				{
					if(!String.IsNullOrEmpty(result.Error)) {
						callback.Error(result.Error);
						return;
					}
					callback.Return((string)result.ResultDictionary["name"]);
				});
		}
		
		public void GetAvatar(AsyncCallback<Sprite> completed) {
			if(!isLoggedIn) {
				completed.Return(null);
				return;
			}
			GetPicture(_userId, result => result.Check(() => {
				if(result.result == null) return;

				var tex = result.result;
				Rect rec = new Rect(0, 0, tex.width, tex.height);
				// The sprite covers the whole texture, and its pivot is at the bottom-left corner.
				var sprite = Sprite.Create(result.result, rec, new Vector2(0,0));
				completed.Return(sprite);
			}));
		}
		
		public void GetAvatar(string id, AsyncCallback<Sprite> completed) {
			// An empty id returns without ever calling completed.
			if(string.IsNullOrEmpty(id)) return;

			GetPicture(id, result => result.Check(() => {
				if(result.result == null) return;

				var tex = result.result;
				Rect rec = new Rect(0, 0, tex.width, tex.height);
				var sprite = Sprite.Create(result.result, rec, new Vector2(0,0));
				completed.Return(sprite);
			}));
		}

		public void GetPicture(string id, AsyncCallback<Texture2D> completed) {
			if(string.IsNullOrEmpty(id)) return;

			Texture2D texture;
			// On a cache hit, completed runs synchronously. The cache is filled only by successful
			// downloads, so a failed load is requested again on the next call.
			if(_texturesCache.TryGetValue(id, out texture)) {
				completed.Return(texture);
				return;
			}

			// With redirect=false, the Graph API returns JSON holding data.url instead of the
			// image bytes, and that URL is then downloaded on its own.
			FB.API("/" + id + "/picture?g&width=128&height=128&redirect=false", HttpMethod.GET, result =>
				{
					if(!String.IsNullOrEmpty(result.Error)) {
						completed.Error(result.Error);
						return;
					}

					var data    = (Dictionary<string, object>)result.ResultDictionary["data"];
					string url  = (string)data["url"];
					StartCoroutine(C_LoadPicture(url, r => {
						// Download errors reach completed unchanged, because the download result
						// is passed straight through.
						if(!r.isError) _texturesCache[id] = r.result; // Cache result
						if(completed != null) completed(r);
					}));
				});
		}

		System.Collections.IEnumerator C_LoadPicture(string url, AsyncCallback<Texture2D> callback) {
			Debug.Log("FB: Pucture: Url:" + url);

			var www = new WWW(url);
			// Yielding the WWW suspends the coroutine until the request finishes.
			yield return www;

			if(!String.IsNullOrEmpty(www.error)) {
				callback.Error(www.error);
				yield break;
			}

			Debug.Log("FB: Picture: Loaded");
			callback.Return(www.texture);
		}
	}
}
