/*
 * Database item naming a fight's type; typeValue exposes the explicit enum number, for example 2
 * for TwoVsTwo.
 */
using UnityEngine;
using Vellatix.Duels;

namespace Vellatix.Duels
{
  public class FightInfo : DBItem
  {
    [SerializeField]
    private FightType _type;

    public FightType type { get { return _type; } }
    public int typeValue { get { return (int)_type; } }

    public enum FightType {
      Fake = 0,
      OneVsOne = 1,
      TwoVsTwo = 2,
      ThreeVsThree = 3,
    }
  }
}
