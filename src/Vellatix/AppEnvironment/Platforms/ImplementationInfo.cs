/*
 * A database entry that marks itself as an implementation of target, with a priority and platform
 * rules.
 */
using UnityEngine;

namespace Vellatix
{
    public class ImplementationInfo : DBItem, IAppPlatformable
    {
        public DBItem target;
        public int priority;
        public ImplementationAppPlatforms appPlatforms;

        /// <summary>
        /// Explicit interface member so the platform check reads appPlatforms.
        /// </summary>
        ImplementationAppPlatforms IAppPlatformable.platforms
        {
            get { return appPlatforms; }
        }
    }
}
