/*
 * Database record for a custom canvas, which DBPrefab ties to GUICustomCanvas.
 */
namespace Vellatix {
	using UnityEngine;

	[DBPrefab(typeof(GUICustomCanvas))]
	public class GUICustomCanvasInfo : GUIFormInfo {}
}
