/*
 * Starts a coroutine that asks Unity to unload unused assets, then logs the operation's progress
 * once per frame until it reports done.
 */
using UnityEngine;
using System.Collections;

public class GUIUnloadButton : MonoBehaviour {
	public void Unload() {
		StartCoroutine(C_Unload ());

	}

	public System.Collections.IEnumerator C_Unload () {
		var resourceClearAsync = Resources.UnloadUnusedAssets();
		Debug.Log (">>>WAIT ------------------------ -0.8");
		while (!resourceClearAsync.isDone) {
			Debug.Log (">>>WAIT ------------------------ -" + resourceClearAsync.progress);
			yield return 0;
		}
	}
}
