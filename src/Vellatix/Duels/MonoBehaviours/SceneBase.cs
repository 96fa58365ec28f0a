/*
 * Scene startup sequence. On Start it waits until the profile has a current location and shows its
 * frame immediately if one is set. It then raises SceneLoaded, waits on the subclass hook
 * C_WaitForFinishLoad, and finally raises SceneReady.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Vellatix.Duels
{
  public abstract class SceneBase : MonoBehaviour 
  {
    public static event Action SceneLoaded;
    public static event Action SceneReady;

    private void Start()
    {
      LoadScene();
    }

    [SerializeField]
    GUIFrameInfo _frame;

    private IEnumerator C_LoadScene() 
    {
      while (App.instance == null || App.instance.profile == null || App.instance.profile.currentLocation == null)
        yield return 0;
      if (_frame != null)
        yield return GUIFrames.instance.Show(_frame, ShowOptions.Immediate);
      CommonUtils.SafeInvoke(SceneLoaded);
      yield return StartCoroutine(C_WaitForFinishLoad());
      CommonUtils.SafeInvoke(SceneReady);
    }

    private void LoadScene() 
    {
      StartCoroutine(C_LoadScene());
    }

    protected abstract LocationSceneInfo GetLocationScene();

    /// <summary>
    /// The default wait is one frame; SceneFight and SceneMenu override it.
    /// </summary>
    protected virtual IEnumerator C_WaitForFinishLoad()
    {
      yield return 0;
    }
  }
}
