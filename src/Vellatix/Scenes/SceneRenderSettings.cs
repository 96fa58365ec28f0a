/*
 * Asset storing fog and ambient color; Init copies both into the global RenderSettings.
 */
using UnityEngine;

namespace Vellatix
{
	public class SceneRenderSettings : ScriptableObject
	{
		public bool fog;
		public Color ambientLight;

		public void Init()
		{
			RenderSettings.fog = fog;
			RenderSettings.ambientLight = ambientLight;
		}
	}
}
