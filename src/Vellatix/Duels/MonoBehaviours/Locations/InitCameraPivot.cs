/*
 * Destroys the GameObject of every camera found under this object, including one on the object
 * itself, either on Start or when Setup is called.
 */
using UnityEngine;
using System;

namespace Vellatix.Duels
{
  public class InitCameraPivot : MonoBehaviour
  {
    private static Action<Camera> CameraInited;

    private void Start()
    {
      Setup();
    }

    public void Setup()
    {
      var cameras = GetComponentsInChildren<Camera>();
      cameras.ForEach((c) => { GameObject.Destroy(c.gameObject); });
    }
  }
}
