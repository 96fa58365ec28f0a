/*
 * Empty database-item base for location scene entries, both menu and fight.
 */
namespace Vellatix.Duels
{
  public class LocationSceneInfo : DBItem 
  {
  }
}
