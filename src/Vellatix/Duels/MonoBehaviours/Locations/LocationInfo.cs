/*
 * Database item for a location, pointing at its menu scene, fight scene and loading popup; isTest
 * is a public field tagged as a DB meta field.
 */
using UnityEngine;
using Vellatix.Duels;

namespace Vellatix.Duels
{
  [DBItemMetaClass]
  public class LocationInfo : DBItem 
  {
    [SerializeField]
    SceneMenuInfo _menuScene;
    [SerializeField]
    SceneFightInfo _fightScene;
    [SerializeField]
    GUIPopupInfo _loadingScreen;
    [DBItemMetaField]
    public bool isTest;
    public SceneMenuInfo menuScene { get { return _menuScene; } }
    public SceneFightInfo fightScene { get { return _fightScene; } }
    public GUIPopupInfo loadingScreen { get { return _loadingScreen; } }
  }
}
