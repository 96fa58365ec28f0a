/*
 * Publishes a character's parts and name to bound receivers. It raises OnDataChanged when the
 * character is set, when a profile key changes, when a fight is created, or when the profile's own
 * character reports OnChanged. The profile character subscription is tried in both OnEnable and
 * Start, guarded by _subscribed. This attaches the handler at most once at a time and still
 * succeeds when the profile only becomes available by Start.
 */
using System.Collections.Generic;
using Vellatix.Binding;
using Vellatix.UI;
using UnityEngine;

namespace Vellatix.Duels
{
public class CharacterDataSource : DataSource
{
    public virtual Character character
    {
        get
        {
            return _character;
        }
        set
        {
            _character = value;

            OnDataChanged();
        }
    }

    Character _character;

    bool _subscribed;

    public List<CharacterPart> parts
    {
        get
        {
            // parts and characterName dereference character directly; sourceEnabled is false while
            // character is null.
            return character.parts;
        }
    }

    public string characterName
    {
        get
        {
            return character.name;
        }
    }

    public override bool sourceEnabled
    {
        get
        {
            return character != null;
        }
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();

        Profile.OnKeyChanged += OnKeyChanged;

        Fight.FightCreated += OnFightCreated;

        SubscribeCharacterChanged(true);
    }

    void OnFightCreated()
    {
        OnDataChanged();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        Profile.OnKeyChanged -= OnKeyChanged;

        Fight.FightCreated -= OnFightCreated;

        SubscribeCharacterChanged(false);
    }

    /// <summary>
    /// Callers may pass any changed character; only a match with the current one triggers a
    /// notification.
    /// </summary>
    protected void OnCharacterChanged(Character character)
    {
        if(this.character == character)
            OnDataChanged();
    }

    void Start()
    {
        SubscribeCharacterChanged(true);
        OnDataChanged();
    }

    void OnKeyChanged(string key, System.Object value)
    {
        OnDataChanged();
    }

    private void SubscribeCharacterChanged(bool subscribe)
    {
        // Without an app, profile or profile character, nothing happens and _subscribed is left
        // unchanged, so a later call can still subscribe.
        if (App.instance == null || 
            App.instance.profile == null || 
            App.instance.profile.character == null)
            return;

        if (subscribe && !_subscribed)
        {
            App.instance.profile.character.OnChanged += Character_OnChanged;
            _subscribed = true;
        }
        else if (!subscribe && _subscribed)
        {
            App.instance.profile.character.OnChanged -= Character_OnChanged;
            _subscribed = false;
        }
    }

    private void Character_OnChanged()
    {
        OnDataChanged();
    }
}
}
