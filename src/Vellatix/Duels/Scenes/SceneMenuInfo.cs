/*
 * Scene info type for menu scenes, with no members of its own.
 */
namespace Vellatix.Duels
{
  public class SceneMenuInfo : SceneInfo
  {
  }
}
