/*
 * One part held in clan storage: who deposited it, when, and the decoded part. As an
 * IClanStorageContent it can share a list with ClanCharacterPartPlaceholder entries.
 */
using System;
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class ClanCharacterPart : IJsonDecoding, IClanStorageContent
    {
        public string author { get; private set; }
        public DateTime date { get; private set; }
        public CharacterPart part { get; private set; }

        /// <summary>
        /// index reports the part's stat value, so part must be decoded first.
        /// </summary>
        public int index { get { return part.statValue; } }

        public virtual void Decode(IDictionary<string, object> data)
        {
            author = data.GetString("author");
            date = data.GetDateTime("date");
            part = data.GetDecoding<CharacterPart>("part");
        }
    }
}
