/*
 * Scene info type for fight scenes, with no members of its own.
 */
namespace Vellatix.Duels
{
  public class SceneFightInfo : SceneInfo 
  {
  }
}
