/*
 * Character data source tied to the character in the App singleton's profile. Stats, actions,
 * resistances and modifiers are read straight from that character on each access. Parts are split
 * into two columns, either by index parity or by a fixed order of slot types from GameDefaults.
 * Updates are pushed through OnDataChanged from Start, from the character setter and from
 * ForceRefresh.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
    public class PlayerCharacterDataSource : CharacterDataSource
    {
        /// <summary>
        /// Odd indices go left and even indices go right. For parts 0 to 3, right gets 0 and 2, and
        /// left gets 1 and 3.
        /// </summary>
        public List<CharacterPart> leftParts { get { return this.parts.Where((part, index) => index % 2 != 0).ToList(); } }

        public List<CharacterPart> rightParts { get { return this.parts.Where((part, index) => index % 2 == 0).ToList(); } }
        
        public List<CharacterPart> leftPartsSorted
        {
            get
            {
                var result = new List<CharacterPart>();
                // Order is weapon, helmet, hands, then legs. First throws
                // InvalidOperationException if no part has that slot type.
                result.Add(parts.Where(p => p.info.type == GameDefaults.instance.weaponType).First());
                result.Add(parts.Where(p => p.info.type == GameDefaults.instance.helmetType).First());
                result.Add(parts.Where(p => p.info.type == GameDefaults.instance.handsType).First());
                result.Add(parts.Where(p => p.info.type == GameDefaults.instance.legsType).First());

                return result;
            }
        }

        public List<CharacterPart> rightPartsSorted
        {
            get
            {
                var result = new List<CharacterPart>();
                // Order is offhand, shoulders, body, then boots, with the same exception when a
                // slot type is absent.
                result.Add(parts.Where(p => p.info.type == GameDefaults.instance.offhandType).First());
                result.Add(parts.Where(p => p.info.type == GameDefaults.instance.shouldersType).First());
                result.Add(parts.Where(p => p.info.type == GameDefaults.instance.bodyType).First());
                result.Add(parts.Where(p => p.info.type == GameDefaults.instance.bootsType).First());

                return result;
            }
        }

        public List<CharacterStat> stats { get { return Singleton<App>.instance.profile.character.stats; } }

        public List<BattleActionOrderItem> actions { get { return Singleton<App>.instance.profile.character.actions; } }

        public List<ResistanceAffix> resistances { get { return Singleton<App>.instance.profile.character.resistances; } }

        public List<BattleResultModificator> battleModifiers { get { return Singleton<App>.instance.profile.character.modifiers; } }

        public int maxSteps { get { return 12; } }

        public int maxAvailableSteps { get { return 6; } }

        public int currentStep { get { return 1; } }

        /// <summary>
        /// Checks the App, profile and character chain. The other members here dereference it
        /// without checking.
        /// </summary>
        public override bool sourceEnabled { get { return (Singleton<App>.instance != null && Singleton<App>.instance.profile != null && Singleton<App>.instance.profile.character != null); } }

        /// <summary>
        /// Runs as a coroutine: it notifies at once, then again after one second of scaled game
        /// time.
        /// </summary>
        IEnumerator Start()
        {
            OnDataChanged();
            yield return new WaitForSeconds(1f);
            OnDataChanged();
        }

        public override Character character
        {
            get { return Singleton<App>.instance.profile.character; }
            // The assigned value is not stored. The getter keeps returning the profile character,
            // and assigning only triggers a refresh.
            set
            {
                OnDataChanged();
            }
        }

        public void ForceRefresh(object obj)
        {
            OnDataChanged();
        }
    }
}
