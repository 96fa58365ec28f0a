/*
 * Rounds damage down to an int: 12.9 gives 12 and -0.5 gives -1.
 */
using Vellatix.Json;
using UnityEngine;

namespace Vellatix.Duels
{
    public static class Mechanics
    {
        public static int RoundDamage(float multipliedDamage)
        {
            return Mathf.FloorToInt(multipliedDamage);
        }
    }
}
