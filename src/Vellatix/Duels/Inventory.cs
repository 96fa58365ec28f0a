/*
 * Holds a part list and a capacity limit, both decoded from JSON, and reports edits through two
 * static events. AddPart ignores null parts and ids already held. It raises CompletelyNewItemAdded
 * when the profile's character has no part with that id. Changed fires after every AddPart call.
 * Disassemble chooses one of two paths from the mastery point threshold, and each path removes the
 * part from the profile's inventory and ends in postVerify.
 */
using Vellatix.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
    public class Inventory : IJsonDecoding
    {
        /// <summary>
        /// Both events are static, so subscribers hear changes from every Inventory instance.
        /// </summary>
        public static event Action Changed;
        public static event Action<CharacterPart> CompletelyNewItemAdded;

        public int limit
        {
            get;
            private set;
        }

        private List<CharacterPart> _items
        {
            get;
            set;
        }

        /// <summary>
        /// AddPart does not consult this flag. With a decoded limit of 0 it is never true.
        /// </summary>
        public bool canAddItems
        {
            get { return _items.Count < limit; }
        }

        public void AddPart(CharacterPart part)
        {
            // Duplicates are judged by id, not by reference. A second object with a held id is
            // dropped.
            if (part != null
                && _items.Select(p => p.id).Contains(part.id) == false)
            {
                _items.Add(part);

                if (Singleton<App>.instance.profile.character.parts.Any(p => p.id.Equals(part.id)) == false)
                    CompletelyNewItemAdded.SafeInvoke(part);
            }

            // This runs even when the part was null or rejected as a duplicate.
            Changed.SafeInvoke();
        }

        public void RemovePart(CharacterPart part)
        {
            // Contains compares with Equals rather than by id. Changed fires only when something
            // was actually removed.
            if (part != null
                && _items.Contains(part))
            {
                _items.Remove(part);
                Changed.SafeInvoke();
            }
        }

        /// <summary>
        /// The first part with a matching id is chosen. If none matches, FirstOrDefault gives null,
        /// which the other overload ignores without raising Changed.
        /// </summary>
        public void RemovePart(string partId)
        {
            if (!string.IsNullOrEmpty(partId))
                RemovePart(parts.Where(p => p.id == partId).FirstOrDefault());
        }

        /// <summary>
        /// A fresh array is built on each read, so editing it does not change the inventory.
        /// </summary>
        public CharacterPart[] parts
        {
            get { return _items.ToArray(); }
        }

        public void Decode(IDictionary<string, object> json)
        {
            // Decode replaces the list wholesale and raises no Changed event.
            _items = new List<CharacterPart>();
            _items.SetItems(json.GetDecodings<CharacterPart>("items"));

            limit = json.GetInt32("limit");
        }

        /// <summary>
        /// Example: now 8, part worth 3, next 10 gives 11 &gt;= 10, which takes the sync path and
        /// hands postVerify to VerifyDisassembleSync. Otherwise the points are added locally, the
        /// verify is sent, the part is removed and postVerify runs at once.
        /// </summary>
        public static void Disassemble(CharacterPart part, Action postVerify)
        {
            var mpCurr = GameDefaults.instance.masteryPoints;

            if (mpCurr.now + part.mpdpoints >= mpCurr.next)
            {
                Singleton<App>.instance.profile.inventory.RemovePart(part);
                Singleton<App>.instance.VerifyDisassembleSync(part, postVerify);
            }
            else
            {
                GameDefaults.instance.masteryPoints.AddNow(part.mpdpoints);
                Singleton<App>.instance.VerifyDisassemble(part);
                Singleton<App>.instance.profile.inventory.RemovePart(part);
                postVerify.SafeInvoke();
            }
        }
    }
}
