/*
 * Decides whether an implementation may run on the current platform, and exposes that check on any
 * IAppPlatformable through an extension method.
 */
using System.Linq;
using UnityEngine;

namespace Vellatix
{
    [System.Serializable]
    public class ImplementationAppPlatforms
    {
        [Header("Empty editor and build = all")]
        public AppPlatformInfo[] editorPlatforms;

        public AppPlatformInfo[] buildPlatforms;

        public bool Supported()
        {
            // Both lists empty means every platform; otherwise only buildPlatforms is consulted,
            // so editor entries alone with an empty build list give false.
            if (editorPlatforms.Length == 0 && buildPlatforms.Length == 0)
            {
                return true;
            }
            return buildPlatforms.Any(p => p.BuildSupported());
        }
    }

    public static class IAppPlatformableUtils
    {
        public static bool Supported(this IAppPlatformable item)
        {
            // Throws if item.platforms is null.
            return item.platforms.Supported();
        }
    }
}
