/*
 * Translates a bound Character into the battle controller that plays it, and exposes that
 * controller's health and statuses for GUI binding. A new character arrives through
 * OnUpdateReceiver and passes through the character setter to UpdateCharacterController. That
 * method compares it against player one and then player two of BattleController.instance and
 * raises OnDataChanged. The lookup reruns when a fight is created and in PrepareData, and Update
 * raises a change every frame so health values track the battle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Vellatix.Binding;
using UnityEngine;

namespace Vellatix.Duels
{
public class CharacterControllerDataSource : DataTranslator
{
    [SerializeField]
    [PropertyDelegateSettings(typeof(IDataSource), typeof(Character))]
    PropertyDelegate _sourceProperty;

    Character _character;

    public Character character
    {
        get
        {
            return _character;
        }
        set
        {
            _character = value;

            UpdateCharacterController();
        }
    }

    /// <summary>
    /// Keeps its previous value when neither player matches the character.
    /// </summary>
    BattleCharacterController _controller;

    public BattleCharacterController controller
    {
        get
        {
            return _controller;
        }
    }

    public float lifeValue
    {
        get
        {
            // The float cast avoids integer division: health 30 out of 120 gives 0.25 instead of
            // 0.
            return controller.health / (float)controller.initialHealt;
        }
    }

    public int life
    {
        get
        {
            return controller.health;
        }
    }

    public List<BattleStatus> statuses
    {
        get
        {
            // Returns a copy, so callers cannot alter the controller's own list; a null list
            // becomes an empty one.
            return _controller.statuses == null ? new List<BattleStatus>() : _controller.statuses.ToList();
        }
    }

    public override bool canUpdateDisabled
    {
        get
        {
            return false;
        }
    }
    #region unity

    protected override void OnEnable()
    {
        base.OnEnable();

        Fight.FightCreated += OnFightCreated;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        Fight.FightCreated -= OnFightCreated;
    }

    void Update()
    {
        OnDataChanged();
    }
    #endregion
    #region logic
    void OnFightCreated()
    {
        UpdateCharacterController();
    }

    void UpdateCharacterController()
    {
        if (Fight.instance == null)
            return;

        // Player one is checked first, so a character that matches both slots resolves to player
        // one.
        if (BattleController.instance.player1Controller != null &&
            BattleController.instance.player1Controller.character == _character)
        {
            _controller = BattleController.instance.player1Controller;
        }
        else if (BattleController.instance.player2Controller != null &&
            BattleController.instance.player2Controller.character == _character)
        {
            _controller = BattleController.instance.player2Controller;
        }

        OnDataChanged();
    }

    protected override void PrepareData(ref bool changed)
    {
        if (character == null)
            return;

        UpdateCharacterController();
        // Reports a change on every pass that has a character, even when the same controller was
        // found again.
        changed = true;
    }

    #endregion
    #region property receiver

    protected override IEnumerable<System.Object> GetDataSources()
    {
        yield return _sourceProperty.GetTarget();
    }

    public override bool sourceEnabled
    {
        get
        {
            // Receivers see this source as disabled until a controller has been matched.
            return _controller != null;
        }
    }

    protected override void OnUpdateReceiver()
    {
        base.OnUpdateReceiver();

        character = PropertyDelegateUtils.Get<Character>(_sourceProperty);
    }

    void OnActionUsed(BattleAction action)
    {
        OnDataChanged();
    }
    #endregion
}
}
