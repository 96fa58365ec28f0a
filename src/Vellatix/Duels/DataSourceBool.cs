/*
 * Holds a bool for binding that resets to _defaultValue in Start. It notifies receivers on every
 * assignment, including through Switch, which toggles the value.
 */
using UnityEngine;
using Vellatix.Binding;

namespace Vellatix.Duels
{
public class DataSourceBool : DataSource
{
    [SerializeField]
    bool _value;

    [SerializeField]
    bool _defaultValue;

    void Start()
    {
        value = _defaultValue;
    }

    public bool value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
            OnDataChanged();
        }
    }

    public void Switch()
    {
        value = !value;
    }
}
}
