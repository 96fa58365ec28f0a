/*
 * Displays one CharacterStat and, inside a CharacterPartTypeDetailGUIView, the value it would take
 * if the selected part were equipped, with comparison flags for coloring. Outside such a view the
 * changed value equals the current one, so the difference is 0 and both flags are false.
 */
using Vellatix.Binding;

namespace Vellatix.Duels
{
public class CharacterStatGUIView : GUIItemView
{
    public CharacterStatInfo statInfo
    {
        get
        {
            return GetItem<CharacterStat>().info;
        }
    }

    public int value
    {
        get
        {
            return GetItem<CharacterStat>().value;
        }
    }

    private CharacterPartTypeDetailGUIView typeView
    {
        get
        {
            return GetComponentInParent<CharacterPartTypeDetailGUIView>();
        }
    }

    public int changedStatValue
    {
        get
        {
            return typeView != null ? typeView.GetChangedStatValue(statInfo) : value;
        }
    }

    public int changedStatValueDiff
    {
        get
        {
            return changedStatValue - value;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Singleton<App>.instance.profile.character.OnChanged += Character_OnChanged;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Singleton<App>.instance.profile.character.OnChanged -= Character_OnChanged;
    }

    private void Character_OnChanged()
    {
        OnDataChanged();
    }

    public string changedValuePrefix
    {
        get
        {
            // Only an increase gets a "+" prefix; a decrease or no change gets none.
            return isChangedBetter ? "+" : string.Empty;
        }
    }

    public bool isChangedWorse
    {
        get
        {
            return changedStatValue < value;
        }
    }

    public bool isChangedBetter
    {
        get
        {
            return changedStatValue > value;
        }
    }

    /// <summary>
    /// Ignores its argument and only refreshes, so it can be wired to any one-argument callback.
    /// </summary>
    public void ForceRefresh(object obj)
    {
        OnDataChanged();
    }
}
}
