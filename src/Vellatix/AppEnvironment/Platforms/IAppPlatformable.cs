/*
 * Declares one read-only property through which a type reports its ImplementationAppPlatforms
 * value.
 */
namespace Vellatix
{
    public interface IAppPlatformable
    {
        ImplementationAppPlatforms platforms { get; }
    }
}
