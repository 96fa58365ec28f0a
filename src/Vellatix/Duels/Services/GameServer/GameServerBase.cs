/*
 * Sends requests to the configured host over UnityWebRequest and turns each reply into a
 * GameServerResponse for a callback. Post builds the URL from host plus command, encodes the body
 * as UTF-8 JSON, and runs C_Post as a coroutine on this component. C_Post sorts each outcome as a
 * network failure, an HTTP error status, a body with an "error" object (also shown as an overlay),
 * or success. The success constructor flags busy replies and pushes "_u" updates into
 * SyncController. ServerErrors maps known error codes to fixed text, and GameServerHostInfo
 * supplies the host string.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using Vellatix.Json;

namespace Vellatix.Duels {

	public abstract class GameServerBase : MonoBehaviour, IDebuggable {

		public DebugSettings debugSettings;
		public GameServerHostInfo serverInfo;

		DebugSettings IDebuggable.debugSettings {get {return debugSettings;}}

		protected virtual void Post(GameServerRequest request, System.Action<GameServerResponse> response) {
			// Commands start with "/", so they are appended directly to the host string, for
			// example "srv:8080" + "/battle/loot".
			UnityWebRequest uwr = new UnityWebRequest(serverInfo.host + request.command, "POST");
			byte[] reqBytes = Encoding.UTF8.GetBytes(request.json.jsonEncode());
			uwr.uploadHandler = new UploadHandlerRaw(reqBytes);
			uwr.downloadHandler = new DownloadHandlerBuffer();
			uwr.SetRequestHeader("Content-Type", "application/json");
			// StartCoroutine needs this GameObject to be active. The callback always runs on a
			// later frame, never inside Post.
			StartCoroutine(C_Post(uwr, response));
		}

		protected virtual IEnumerator C_Post(UnityWebRequest uwr, System.Action<GameServerResponse> response) {
			yield return uwr.Send();
			if(uwr.isNetworkError) {
				response.SafeInvoke(GameServerResponse.CreateError(uwr.error));
			}
			else if(uwr.responseCode >= 400) {
				response.SafeInvoke(GameServerResponse.CreateError(uwr.downloadHandler.text));
			}
			else {
				// Each Json() call parses the body again. The same text is deserialized for the
				// log, the error check and the response.
				Debug.Log(string.Format("request: {0}\r\nresponse: {1}", uwr.url, uwr.downloadHandler.Json()));

				// When the body has an "error" key, HandleError has already shown the overlay
				// before the callback receives the exception response.
				if(HandleError(uwr.downloadHandler.Json())) {
					response.SafeInvoke(GameServerResponse.CreateException(uwr.downloadHandler.Json()));
				}
				else {
					response.SafeInvoke(new GameServerResponse(uwr.downloadHandler.Json()));
				}
			}
		}

		bool HandleError(IDictionary<string, object> response) {
			if(response.ContainsKey("error")) {
				ServerErrors.ShowError(response);
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Only CreateError sets isError, so it separates transport and HTTP failures from errors the
	/// server reports in its body.
	/// </summary>
	public class GameServerException {
		public bool isError;
		public bool needCustomHandler;
		public string text;
	}

	public class GameServerHostInfo : DBItem {
		[SerializeField] string _host;
		[SerializeField] int _port = 80;
		[SerializeField] int _managementPort = 8008;

		/// <summary>
		/// The port is appended only when it is not 80. For example, _host "srv" with port 8080
		/// gives "srv:8080", and with port 80 gives "srv".
		/// </summary>
		public string host {
			get {return _host + (_port != 80 ? ":" + _port : "");}
		}

		/// <summary>
		/// Always appends the management port, for example "srv:8008" with the default value.
		/// </summary>
		public string managementHost {get {return _host + ":" + _managementPort;}}
	}

	public class GameServerRequest {
		public string command;
		public IDictionary<string, object> json;

		/// <summary>
		/// With a profile loaded, only "id" is sent. Otherwise the device identifier and app
		/// details are sent, so the server can identify a client that has no profile yet.
		/// </summary>
		public GameServerRequest(string command) {
			this.command = command;
			json = new Dictionary<string, object>();
			if(Singleton<App>.instance.profile != null) {
				json.Add("id", Singleton<App>.instance.profile.id);
			}
			else {
				json.Add("ids", new string[]{Singleton<App>.instance.profileIdentifier});
				json.Add("appBundle", Application.identifier);
				json.Add("appVersion", Application.version);
				json.Add("platform", Application.platform);
			}
		}

		public GameServerRequest(string command, IDictionary<string, object> json) {
			this.command = command;
			// AddOrSet writes into the caller's own dictionary, replacing any "id" it held. It
			// reads profile.id, so a profile must be loaded.
			json.AddOrSet("id", Singleton<App>.instance.profile.id);
			this.json = json;
		}

	}

	public class GameServerResponse {
		public bool isBusy;
		public bool isError;
		public bool isException;
		public GameServerException exception;
		public IDictionary<string, object> json;

		public GameServerResponse() {
			
		}

		/// <summary>
		/// Inside this constructor isError and isException are still false, so any non-busy reply
		/// carrying "_u" is pushed to SyncController when one exists.
		/// </summary>
		public GameServerResponse(IDictionary<string, object> json) {
			this.json = json;
			isBusy = json.ContainsKey("busy");
			if(!isBusy && !isError && !isException && json.ContainsKey("_u") && Singleton<SyncController>.instance != null) {
				Singleton<SyncController>.instance.UpdateValues(json.GetChild<IDictionary<string, object>>("_u"));
			}
		}

		public static GameServerResponse CreateError(string error) {
			// Both flags are set, so callers that check either isError or isException see the
			// failure.
			return new GameServerResponse {isError = true, isException = true, exception = new GameServerException {isError = true, text = error}};
		}

		public static GameServerResponse CreateException(IDictionary<string, object> json) {
			// The message comes from error.msg and defaults to an empty string when msg is
			// missing.
			return new GameServerResponse {isException = true, json = json, exception = new GameServerException {text = json.GetChild<IDictionary<string, object>>("error").GetString("msg", string.Empty)}};
		}
	}

	public static class ServerErrors {

		/// <summary>
		/// An exception's text takes priority. Only without one is the JSON checked for an "error"
		/// object.
		/// </summary>
		public static bool ShowError(GameServerResponse response) {
			if(response.exception != null) {
				Singleton<GUIGame>.instance.ShowErrorOverlay(response.exception.text);
				return true;
			}
			if(response.json.ContainsKey("error")) {
				return ShowError(response.json);
			}
			return false;
		}

		public static bool ShowError(IDictionary<string, object> json) {
			return ShowError(json, null);
		}

		/// <summary>
		/// A known code replaces the server message. For example, code 150 shows "Insufficient
		/// keys", while an unknown code such as 999 falls back to msg. onOk goes to the overlay
		/// when an error is shown and is invoked at once when there is none.
		/// </summary>
		public static bool ShowError(IDictionary<string, object> json, System.Action onOk) {
			if(json.ContainsKey("error")) {
				IDictionary<string, object> errorInfo = json.GetChild<IDictionary<string, object>>("error");
				int code = errorInfo.GetInt32("code", -1);
				string message = errorInfo.GetString("msg", string.Empty);
				string text = GetText(code);
				Singleton<GUIGame>.instance.ShowErrorOverlay((text != null) ? text : message, onOk);
				return true;
			}
			onOk.SafeInvoke();
			return false;
		}
	    
		/// <summary>
		/// Returns null for any code not listed, which makes the caller use the server's own
		/// message.
		/// </summary>
		private static string GetText(int code) {
			switch(code) {
				case 100:
					return "General error";
				case 150:
					return "Insufficient keys";
				case 300:
					return "No active battle to complete";
				case 500:
					return "No active crate to open";
				case 400:
					return "Unknown SKU";
				case 600:
					return "Unknown part";
			}
			return null;
		}
    }

	public static class UnityWebRequestExtensions {
		/// <summary>
		/// MiniJSON returns a list for a top-level JSON array, so the cast only succeeds when the
		/// body is a JSON object.
		/// </summary>
		public static IDictionary<string, object> Json(this DownloadHandler downloadHandler) {
			return (IDictionary<string, object>)MiniJSON.Deserialize(downloadHandler.text);
		}
	}

}
