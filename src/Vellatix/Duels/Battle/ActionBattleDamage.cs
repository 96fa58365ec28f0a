using Vellatix.Json;
using UnityEngine;

namespace Vellatix.Duels
{
    //Класс для получания урона применительно к действию
    public class ActionBattleDamage : BattleDamage
    {
        /// <summary>
        /// Construction adds nothing beyond what BattleDamage sets up.
        /// </summary>
        public ActionBattleDamage()
        {
        }
    }
}
