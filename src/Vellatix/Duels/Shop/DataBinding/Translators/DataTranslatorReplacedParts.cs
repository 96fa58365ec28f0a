/*
 * Lists one part per action of a character, ordered by action index. Each entry is the selected
 * part where its type matches the action's part type, otherwise the character's own part of that
 * type. PrepareData rebuilds the list on every call and always raises OnDataChanged. It sets
 * changed only when the character or the selected part differs from the stored one.
 */
using System.Collections.Generic;
using System.Linq;

namespace Vellatix.Duels
{
  public class DataTranslatorReplacedParts : Vellatix.Binding.DataTranslator
  {
    #region Properties

    [UnityEngine.SerializeField]
    [PropertyDelegateSettings(typeof(IDataSource), typeof(Character))]
    private Vellatix.PropertyDelegate _characterSource;
    [UnityEngine.SerializeField]
    [PropertyDelegateSettings(typeof(IDataSource), typeof(CharacterPart))]
    private Vellatix.PropertyDelegate _partSource;
       
    private Character _character;
    private CharacterPart _part;
    private List<CharacterPart> _parts;

    /// <summary>
    /// Returns a fresh copy on each read, and is usable only after PrepareData has built the list
    /// once.
    /// </summary>
    public CharacterPart[] parts => _parts.ToArray();

    #endregion

    #region Protected Methods

    protected override IEnumerable<object> GetDataSources()
    {
      yield return _characterSource.GetTarget();
      yield return _partSource.GetTarget();
    }

    protected override void PrepareData(ref bool changed)
    {
      var character = _characterSource.Get<Character>();
      if (_character != character)
      {
        changed = true;
      }
      _character = character;

      var part = _partSource.Get<CharacterPart>();
      if (_part != part)
      {
        changed = true;
      }
      _part = part;

      if(_parts != null)
      {
        _parts.Clear();
      }
      else
      {
        _parts = new List<CharacterPart>();
      }
      // Null actions are dropped before sorting, so entries match the remaining actions one to
      // one.
      var actions = _character.actions.Select(a => a).SelectNotNull().ToList();
      actions.Sort(a => a.index);

      for (var i = 0 ; i < actions.Count ; i++)
      {
        var action = actions[i];
        if(_part != null && action.partType == _part.info.type)
        {
          _parts.Add(_part);
        }
        else
        {           
          // Yields null when the character has no part of that type. For example, actions of types
          // A, B, A with a selected part of type B give [own A, selected B, own A].
          _parts.Add(_character.parts.Where(p => p.info.type == action.partType).FirstOrDefault());
        }
      }

      OnDataChanged();
    }
    #endregion
  }
}
