/*
 * Spawns the menu from GameDefaults' prefab at this pivot, detaches it, then destroys the pivot.
 */
using UnityEngine;

namespace Vellatix.Duels
{
  public class MenuPivot: Singleton<MenuPivot>
  {
    protected override MenuPivot GetThis()
    {
      return this;
    }

    private void Start()
    {
      var scene = ObjectUtils.Clone(GameDefaults.instance.menuPrefab);
      scene.name = "Menu";
      TransformUtils.ResetPRS(scene.transform, transform);
      // Unparented so the pivot's destruction leaves the menu alive.
      scene.transform.parent = null;
      GameObject.Destroy(this.gameObject);
    }
  }
}
