/*
 * Database rarity entry with a display colour and a temporary title string.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class RarityInfo: DBItem
    {            
        public Color color;
        public string title_temp;
    }
}
