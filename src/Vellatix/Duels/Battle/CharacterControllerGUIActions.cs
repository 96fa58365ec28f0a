/*
 * Receives a CharacterController from a bound property and keeps it in _controller for the skill
 * item views. It refreshes whenever the source reports a change.
 */
using System.Collections;
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;

namespace Vellatix.Duels
{
public class CharacterControllerGUIActions : DataReceiver
{
    [SerializeField]
    [PropertyDelegateSettings(typeof(IDataSource), typeof(CharacterController))]
    PropertyDelegate _sourceProperty;

    [SerializeField]
    SkillItemGUIView[] _skillItemViews;

    CharacterController _controller;

    /// <summary>
    /// Enabled as soon as Init has succeeded; the skill item views play no part in this check.
    /// </summary>
    public override bool receiverEnabled
    {
        get
        {
            return initialized;
        }
    }
    protected override bool Init()
    {
        return _sourceProperty.Initialize<CharacterController>();
    }

    protected override IEnumerable<System.Object> GetDataSources()
    {
        yield return _sourceProperty.GetTarget();
    }
    protected override void OnUpdateReceiver()
    {
        // The controller is fetched again on every update, so it follows the current source value.
        _controller = PropertyDelegateUtils.Get<CharacterController>(_sourceProperty);

        RefreshActions();
    }
    void RefreshActions()
    {
    }
}
}
