/*
 * One clan member decoded from JSON. Id, name and role default to empty strings and can be set
 * only inside this class, through Decode.
 */
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class ClanMember : IJsonDecoding
    {
        public string id { get; private set; }
        public string name { get; private set; }
        public string role { get; private set; }

        public virtual void Decode(IDictionary<string, object> data)
        {
            id = data.GetString("id", string.Empty);
            name = data.GetString("name", string.Empty);
            role = data.GetString("role", string.Empty);
        }
    }
}
