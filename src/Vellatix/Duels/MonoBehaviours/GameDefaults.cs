/*
 * Database singleton of designer-assigned defaults. It covers the character and view, location,
 * loading screen, animations, menu prefab, hit effects, the eight equipment part types, part
 * replacements, crate, and the mastery, winstreak and key currencies. Every value is a serialized
 * field exposed through a read-only getter, and the animation getters pick a random entry from
 * their arrays.
 */
using UnityEngine;
using System;

namespace Vellatix.Duels
{
  public class GameDefaults: DBSingleton<GameDefaults>
  {
    [SerializeField]
    CharacterInfo _defaultCharacterInfo;
    [SerializeField]
    CharacterView _defaultCharacterView;
    [SerializeField]
    LocationInfo _defaultLocation;
    /// <summary>
    /// Default loading popup, separate from the per-location loadingScreen in LocationInfo.
    /// </summary>
    [SerializeField]
    GUIPopupInfo _defaultLoadingScreen;
    /// <summary>
    /// Override controller that goes with the default animations set below.
    /// </summary>
    [SerializeField]
    AnimatorOverrideController _defaultAnimationController;
    [SerializeField]
    AnimationsSetInfo _defaultAnimationSet;

    /// <summary>
    /// Cloned by MenuPivot to build the menu scene.
    /// </summary>
    [Header("Default prefabs")]
    [SerializeField]
    GameObject _menuPrefab;

    /// <summary>
    /// Hit effects for a normal strike and for a blocked one.
    /// </summary>
    [Header("Action FX effects")]
    [SerializeField]
    HitParticlesInfo _defaultHitEffect;
    [SerializeField]
    HitParticlesInfo _defaultBlockHitEffect;

    /// <summary>
    /// One part type per equipment slot, from helmet to offhand.
    /// </summary>
    [Header("Parts types")]
    [SerializeField]
    CharacterPartTypeInfo _helmetType;
    [SerializeField]
    CharacterPartTypeInfo _bodyType;
    [SerializeField]
    CharacterPartTypeInfo _handsType;
    [SerializeField]
    CharacterPartTypeInfo _shouldersType;
    [SerializeField]
    CharacterPartTypeInfo _legsType;
    [SerializeField]
    CharacterPartTypeInfo _bootsType;
    [SerializeField]
    CharacterPartTypeInfo _weaponType;
    [SerializeField]
    CharacterPartTypeInfo _offhandType;

    [Header("Parts repalcements")]
    [SerializeField]
    DefaultCharacterPartsReplacementInfo _partsReplacements;

    /// <summary>
    /// Crate prefab, referenced through its chest animator.
    /// </summary>
    [Header("Default crate prefab")]
    [SerializeField]
    ChestAnimator _defaultCrate;

    [Header("Masteries")]
    [SerializeField]
    ClientCurrencyInfo _masteryPoints;

    /// <summary>
    /// A timed currency, the same type as the key currency further down.
    /// </summary>
    [Header("Tutorial")]
    [SerializeField]
    TimedCurrencyInfo _winstreakCurrency;

    /// <summary>
    /// Fetched through DBSingleton.GetInstance on each access; no field here caches it.
    /// </summary>
    public static GameDefaults instance { get { return DBSingleton<GameDefaults>.GetInstance<GameDefaults>(); } }

    public CharacterInfo defaultCharacterInfo { get { return _defaultCharacterInfo; } }
    public CharacterView defaultCharacterView { get { return _defaultCharacterView; } }

    /// <summary>
    /// Default location, which bundles a menu scene, a fight scene and a loading screen.
    /// </summary>
    public LocationInfo defaultLocation { get { return _defaultLocation; } }
    public GUIPopupInfo defaultLoadingScreen { get { return _defaultLoadingScreen; } }

    public AnimatorOverrideController defaultAnimationController { get { return _defaultAnimationController; } }
    public AnimationsSetInfo defaultAnimationSet { get { return _defaultAnimationSet; } }

    public GameObject menuPrefab { get { return _menuPrefab; } }

    public HitParticlesInfo defaultHitEffect { get { return _defaultHitEffect; } }
    public HitParticlesInfo defaultBlockHitEffect { get { return _defaultBlockHitEffect; } }

    public CharacterPartTypeInfo helmetType { get { return _helmetType; } }
    public CharacterPartTypeInfo bodyType { get { return _bodyType; } }
    public CharacterPartTypeInfo handsType { get { return _handsType; } }
    public CharacterPartTypeInfo shouldersType { get { return _shouldersType; } }
    public CharacterPartTypeInfo legsType { get { return _legsType; } }
    public CharacterPartTypeInfo bootsType { get { return _bootsType; } }
    public CharacterPartTypeInfo weaponType { get { return _weaponType; } }
    public CharacterPartTypeInfo offhandType { get { return _offhandType; } }

    public DefaultCharacterPartsReplacementInfo partsReplacements { get { return _partsReplacements; } }

    public ChestAnimator defaultCrate { get { return _defaultCrate; } }

    public ClientCurrencyInfo masteryPoints { get { return _masteryPoints; } }
    public TimedCurrencyInfo winstreakCurrency { get { return _winstreakCurrency; } }

    /// <summary>
    /// Pools read by the random getters below through the RandomItem extension.
    /// </summary>
    [Header("Animations")]
    [SerializeField]
    AnimationInfo[] _victoryAnimations;
    [SerializeField]
    AnimationInfo[] _defeatAnimations;
    [SerializeField]
    AnimationInfo[] _critAnimations;
    [SerializeField]
    AnimationInfo[] _vsScreenPoses;

    /// <summary>
    /// The victory, defeat, crit and vs-screen getters each delegate to RandomItem on their own
    /// array.
    /// </summary>
    public AnimationInfo GetRandomVictoryAnimation() 
    {
      return _victoryAnimations.RandomItem();
    }
    public AnimationInfo GetRandomDefeatAnimation() { return _defeatAnimations.RandomItem(); }
    public AnimationInfo GetRandomCritAnimation() { return _critAnimations.RandomItem(); }
    public AnimationInfo GetRandomVsScreenPose() { return _vsScreenPoses.RandomItem(); }

    [Header("Currencies")]
    [SerializeField]
    TimedCurrencyInfo _keyCurrencyInfo;
    public TimedCurrencyInfo keyCurrencyInfo { get { return _keyCurrencyInfo; } }
  }
}
