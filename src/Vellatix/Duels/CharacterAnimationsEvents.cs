/*
 * Component whose public methods are named after moments in evade, block, strike and recovery
 * animations. Every method has an empty body, so calling any of them has no effect.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class CharacterAnimationsEvents : MonoBehaviour
    {
        public void StopEvadeBack()
        {
        }

        public void StopEvadeLeft()
        {
        }

        public void StopEvadeRight()
        {
        }

        public void BlockStarted()
        {
        }

        public void BlockEnded()
        {
        }

        public void StartStrike()
        {
        }

        public void DealDamage()
        {
        }

        public void StopStrike()
        {
        }

        public void Recovered()
        {
        }

        public void BlockRecovered()
        {
        }

    }
}
