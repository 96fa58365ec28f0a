/*
 * Describes one platform entry. A build counts as supported when the entry is enabled and either
 * lists no runtime platforms or lists the current one; editor support is always reported false.
 */
using System.Linq;
using UnityEngine;

namespace Vellatix
{
    public class AppPlatformInfo : DBItem
    {
        public bool enabled;
        public int priority;
        public RuntimePlatform[] runtimePlatforms;

        public bool EditorSupported()
        {
            return false;
        }

        public bool BuildSupported()
        {
            // An empty runtimePlatforms array matches every platform, but only while enabled is
            // true.
            return enabled && ((runtimePlatforms.Length == 0) || runtimePlatforms.Contains(Application.platform));
        }

        public bool Supported()
        {
            return BuildSupported();
        }
    }
}
