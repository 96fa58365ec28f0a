/*
 * Keeps currency data in sync with the server. Init and UpdateValues pass server JSON to every
 * CurrencyInfo in the DB, and UpdateValues then raises Synchronized. While enabled, a coroutine
 * repeatedly waits on the key currency's remaining time and then asks App to sync keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels
{
  public class SyncController : Singleton<SyncController>
  {
    public static event Action Synchronized;
    [SerializeField]
    private float _secondsToWait;
    [SerializeField]
    private int _syncKeysCooldownSeconds = 60;

    protected override SyncController GetThis()
    {
      return this;
    }

    private void OnEnable()
    {
      // Stopping first means re-enabling never leaves two sync loops running.
      StopCoroutine("C_SyncKeys");
      StartCoroutine("C_SyncKeys");
    }

    private void OnDisable()
    {
      StopCoroutine("C_SyncKeys");
    }

    public void Init(IDictionary<string, object> json)
    {
      ArrayUtils.ForEach(DB.GetItems<CurrencyInfo>(), i => i.Init(json));
    }

    public void UpdateValues(IDictionary<string, object> json)
    {
      ArrayUtils.ForEach(DB.GetItems<CurrencyInfo>(), i => i.UpdateValues(json));
      CommonUtils.SafeInvoke(SyncController.Synchronized);
    }

    private IEnumerator C_SyncKeys()
    {
      while (true)
      {
        // Waits at least 60 seconds: a timeLeft of 30 gives 60, and a timeLeft of 300 gives 300.
        _secondsToWait = GameDefaults.instance.keyCurrencyInfo.timeLeft <= 60 ? 60 : GameDefaults.instance.keyCurrencyInfo.timeLeft;
        yield return new WaitForSeconds(_secondsToWait);
        App.instance.SyncKeys();
      }
    }
  }
}
