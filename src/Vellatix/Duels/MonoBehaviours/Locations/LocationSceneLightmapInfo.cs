/*
 * Database item that sets its lightmap as _LightMap on each renderer in a scene, walking the
 * hierarchy recursively from the root.
 */
using UnityEngine;

namespace Vellatix.Duels
{
  public class LocationSceneLightmapInfo: DBItem
  {
    [SerializeField]
    Texture2D _lightMap;

    public void Apply(GameObject scene) 
    {
      Apply(scene.transform);
    }

    private void Apply(Transform sceneTransform) 
    {
      Debug.LogError("Apply + " + name, sceneTransform);
      var renderer = sceneTransform.GetComponent<Renderer>();
      if (renderer != null) 
      {
        // Renderer.material gives a per-renderer material instance, so shared materials are left
        // untouched.
        renderer.material.SetTexture("_LightMap", _lightMap);
      }
      sceneTransform.GetChildren().ForEach((c) => { Apply(c); });
    }
  }
}
