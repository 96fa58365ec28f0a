/*
 * Data source for the equipped-parts panel, exposing the current character's parts and a
 * hideControls flag for bindings. Selecting a part in Details mode hides the controls and opens
 * the detail popup for that part's type; the static OnPartTypePopupHide event from that popup
 * shows them again and refreshes.
 */
using System.Collections.Generic;

using Vellatix.Binding;

namespace Vellatix.Duels
{
public class CharacterPartsExtGUIView : DataSource
{
    public CharacterPartsExtGUIView instance
    {
        get;
        private set;
    }

    public Character character
    {
        get
        {
            return App.instance.profile.character;
        }
    }

    public List<CharacterPart> parts
    {
        get
        {
            return character.parts;
        }
    }

    public bool hideControls
    {
        get;
        private set;
    }

    private CharacterPart _selectedPart;

    /// <summary>
    /// Never reassigned here, so OnSelectPart always behaves as in Details mode.
    /// </summary>
    private InventoryGUIView.Mode _inventoryMode = InventoryGUIView.Mode.Details;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        CharacterPartTypeDetailGUIView.OnPartTypePopupHide += CharacterPartTypeDetailGUIView_Hide;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        CharacterPartTypeDetailGUIView.OnPartTypePopupHide -= CharacterPartTypeDetailGUIView_Hide;
    }

    private void CharacterPartTypeDetailGUIView_Hide()
    {
        hideControls = false;
        OnDataChanged();
    }

    public void OnSelectPart(CharacterPart part)
    {
        if (part == null)
        {
            return;
        }

        if (_inventoryMode == InventoryGUIView.Mode.Details)
        {
            // Open item presentation view
            hideControls = true;
            // Refreshes bindings first so the controls are already hidden when the popup opens.
            OnDataChanged();
            GUIGame.instance.ShowPartsByType(part.info.type);
        }
    }
}
}
