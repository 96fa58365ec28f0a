/*
 * Menu-scene location entry that adds nothing to LocationSceneInfo.
 */
namespace Vellatix.Duels
{
  public class LocationSceneMenuInfo : LocationSceneInfo
  {
  }
}
