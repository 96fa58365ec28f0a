/*
 * Serializable class with a private field typed as a string-to-object JSON dictionary and an Init
 * method that takes one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

namespace Vellatix.Duels
{
  [Serializable]
  public class FightData 
  {
    private IDictionary<string, System.Object> _characterJson;

    public void Init(IDictionary<string, System.Object> json)
    {

    }
  }
}
