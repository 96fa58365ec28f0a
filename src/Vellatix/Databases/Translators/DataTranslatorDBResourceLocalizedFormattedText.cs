/*
 * Builds a localized string by looking up _key for the item of the nearest DBResource on this
 * object or its parents, then formatting it with the values read from each argument delegate. The
 * text is computed once at Start and again on every PrepareData. OnChangeText raises OnDataChanged
 * and reports a change only when the new string differs from the stored one.
 */
using UnityEngine;

namespace Vellatix
{
  public class DataTranslatorDBResourceLocalizedFormattedText : Vellatix.Binding.DataTranslator
  {
    [UnityEngine.SerializeField]
    private string _key;

    [UnityEngine.SerializeField]
    [PropertyDelegateSettings(typeof(Vellatix.IDataSource), typeof(object))]
    private Vellatix.PropertyDelegate[] _argsProperties;

    private string _localizedText;

    public string localizedText => _localizedText;

    private void Start()
    {
      OnChangeText();
    }

    protected override System.Collections.Generic.IEnumerable<object> GetDataSources()
    {
      foreach (var property in _argsProperties)
      {
        yield return property.GetTarget();
      }
    }

    protected override void PrepareData(ref bool changed)
    {
      changed = OnChangeText();
    }

    private bool OnChangeText()
    {
      var dbResource = GetComponentInParent<DBResource>();
      if (dbResource == null)
      {
        // With no DBResource in the hierarchy, the text stays as it was and no change is reported.
        return false;
      }
      // Delegate values fill {0}, {1} and so on in array order.
      var value = string.Format(DBText.GetText(dbResource.item, _key), _argsProperties.SelectArray(p => p.Get<object>()));
      if (value != _localizedText)
      {
        _localizedText = value;
        OnDataChanged();

        return true;
      }

      return false;
    }
  }
}
