/*
 * Fight scene that delays SceneReady until a Fight singleton exists and has finished its init
 * chain.
 */
using UnityEngine;
using System.Collections;

namespace Vellatix.Duels
{
  public class SceneFight : SceneBase
  {
    protected override LocationSceneInfo GetLocationScene()
    {
      return null;
    }

    protected override IEnumerator C_WaitForFinishLoad()
    {
      while (Fight.instance == null || !Fight.instance.inited)
        yield return 0;
    }
  }
}
