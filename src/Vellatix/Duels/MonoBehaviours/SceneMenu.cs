/*
 * Menu scene that delays SceneReady until every ProfileCharacterView under it reports its view
 * created.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace Vellatix.Duels
{
  public class SceneMenu : SceneBase 
  {
    protected override LocationSceneInfo GetLocationScene()
    {
      return null;
    }

    protected override IEnumerator C_WaitForFinishLoad()
    {
      var characterViewsLoaded = false;
      var views = GetComponentsInChildren<ProfileCharacterView>();
      while (!characterViewsLoaded)
      {
        // Views are gathered once. With none, 0 equals 0 and the loop ends after one frame.
        characterViewsLoaded = views.Length == views.Where((v) => { return v.characterViewCreated; }).Count();
        yield return 0;
      }
    }
  }
}
