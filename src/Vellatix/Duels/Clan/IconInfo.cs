/*
 * DB item whose texture is loaded from its "Icon" resource, either immediately or asynchronously
 * through a callback.
 */
using System;
using UnityEngine;

namespace Vellatix.Duels
{
    [CreateAssetMenu(menuName = "Duels infos/Icon", fileName = "NewIcon.asset")]
    public class IconInfo : DBItem
    {
        public Texture GetIcon()
        {
            return DBUtils.Load<Texture>(this, "Icon");
        }

        public void GetIconAsync(Action<Texture> onLoaded)
        {
            DBUtils.LoadAsync(this, "Icon", onLoaded);
        }
    }
}
