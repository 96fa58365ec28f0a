/*
 * Static utility class grouped under Facebook integration; it declares no members.
 */
namespace Vellatix
{
    public static class FacebookUtils
    {
    }
}
