/*
 * Resolves the part a character holds for a given part type, taking both from bound delegates.
 * PrepareData flags a change when either the character or the part type differs by reference from
 * the stored one. It then stores both and looks the part up with PartByType on every call, so part
 * follows the latest inputs even when no change is flagged.
 */
namespace Vellatix.Duels
{
  public class DataTranslatorEquippedItem : Vellatix.Binding.DataTranslator
  {
    #region Properties

    [UnityEngine.SerializeField]
    [PropertyDelegateSettings(typeof(IDataSource), typeof(Character))]
    private PropertyDelegate _characterSource;
    [UnityEngine.SerializeField]
    [PropertyDelegateSettings(typeof(IDataSource), typeof(CharacterPartTypeInfo))]
    private PropertyDelegate _partTypeSource;
    private Character _character;
    private CharacterPartTypeInfo _partTypeInfo;
    private CharacterPart _part;

    public CharacterPart part => _part;

    #endregion

    #region Protected Methods

    protected override System.Collections.Generic.IEnumerable<object> GetDataSources()
    {
      yield return _characterSource.GetTarget();
      yield return _partTypeSource.GetTarget();
    }

    protected override void PrepareData(ref bool changed)
    {
      var newCharacter = _characterSource.Get<Character>();
      if (_character != newCharacter)
      {
        changed = true;
      }
      _character = newCharacter;

      var partTypeInfo = _partTypeSource.Get<CharacterPartTypeInfo>();
      if (_partTypeInfo != partTypeInfo)
      {
        changed = true;
      }
      _partTypeInfo = partTypeInfo;
      // The character source must yield a character here, because PartByType is called on it
      // directly.
      _part = _character.PartByType(_partTypeInfo);
    }

    #endregion
  }
}
