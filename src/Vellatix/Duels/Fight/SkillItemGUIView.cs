/*
 * Bindable view for one battle action slot. Setting fightAction shows or hides the child objects
 * depending on whether an action is set, then notifies bindings. icon loads the sprite linked to
 * the action's info.
 */
using UnityEngine;
using UnityEngine.UI;
using Vellatix.Binding;

namespace Vellatix.Duels
{
  public class SkillItemGUIView : DataSource
  {
    private BattleAction _fightAction;
    [SerializeField]
    private GameObject[] _childItems;
    private bool _enabled;

    public BattleAction fightAction
    {
      get
      {
        return _fightAction;
      }

      set
      {
        _fightAction = value;
        Refresh();
        OnDataChanged();
      }
    }

    public Sprite icon
    {
      // Reads fightAction without a null check, so it is only valid while an action is set.
      get { return DBUtils.Load<GUISpriteInfo>(fightAction.info, "Sprite").sprite; }
    }

    public bool isActionEnabled
    {
      get { return _enabled; }
    }

    private void Update()
    {
      if (Fight.instance == null || this.fightAction == null || Fight.instance.playerCharacterController == null)
      {
        return;
      }
    }

    public int staminaPrice
    {
      get { return 0; }
    }

    public void Refresh()
    {
      // A null action hides every child object, and any action shows them all.
      ArrayUtils.ForEach(_childItems, go => {go.SetActive(_fightAction != null);});
    }
  }
}
