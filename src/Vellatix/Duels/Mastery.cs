/*
 * A mastery's state decoded from JSON: damage type, current points, cap and multiplier per point.
 * Encode writes back only info and points, so the other fields come solely from incoming data.
 * Increment and Decrement change points by one and raise OnPreChanged. Callers such as
 * MasteryGUIItemView keep points within 0..maxPoints.
 */
using Vellatix.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels
{
    public class Mastery : JsonInfoContainer<MasteryInfo>
    {
        public DamageTypeInfo damageTypeInfo { get; protected set; }
        public int points { get; protected set; }
        public int maxPoints { get; protected set; }
        public int multiplierPerPoint { get; protected set; }

        public event Action OnPreChanged;

        public override void Decode(IDictionary<string, object> data)
        {
            // The base call runs first so that info is resolved alongside the other fields.
            base.Decode(data);

            damageTypeInfo = data.GetDBItem<DamageTypeInfo>("damageTypeInfo");
            points = data.GetInt32("points");
            maxPoints = data.GetInt32("maxPoints");
            multiplierPerPoint = data.GetInt32("multiplierPerPoint");
        }

        public override void Encode(IDictionary<string, object> data)
        {
            base.Encode(data);

            data.AddOrSet("points", points);
        }

        public void Decrement()
        {
            points--;
            // The event is raised after the change, so handlers read the new points value.
            OnPreChanged.SafeInvoke();
        }

        public void Increment()
        {
            points++;
            OnPreChanged.SafeInvoke();
        }
    }
}
