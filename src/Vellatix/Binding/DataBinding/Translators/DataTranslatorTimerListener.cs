/*
 * Turns a float number of seconds from a bound source into a TimeSpan and exposes its parts plus
 * an hh:mm:ss string. PrepareData always reports a change and re-reads the value. When _dynamic is
 * set, ResetTime hands C_Update to RestartCoroutine. C_Update waits half a second and then calls
 * ResetTime(true), which raises OnDataChanged and hands C_Update over again. While the object
 * runs, the value is therefore re-read about twice a second.
 */
using System.Collections;
using System.Collections.Generic;

namespace Vellatix.Binding
{
  public class DataTranslatorTimerListener : Vellatix.Binding.DataTranslator
  {
    #region Properties

    [UnityEngine.SerializeField]
    [PropertyDelegateSettings(typeof(IDataSource), typeof(float))]
    private Vellatix.PropertyDelegate _sourceProperty;
    
    private System.TimeSpan _timeSpan;
    [UnityEngine.SerializeField]
    private bool _dynamic = true;

    public System.TimeSpan time => _timeSpan;

    public int seconds => time.Seconds;

    /// <summary>
    /// The cast truncates toward zero, so 59.9 seconds gives 59 and hasSeconds is false for
    /// anything under one second.
    /// </summary>
    public int totalSeconds => ((int)time.TotalSeconds);

    public bool hasSeconds => totalSeconds > 0;

    public int minutes => time.Minutes;

    public int totalMinutes => (int)time.TotalMinutes;

    public bool hasMinutes => totalMinutes > 0;

    public int totalHours => (int)time.TotalHours;

    public int hours => time.Hours;

    public bool hasHours => totalHours > 0;

    public int days => time.Days;

    /// <summary>
    /// Uses the Days component rather than a total, unlike the other has* flags.
    /// </summary>
    public bool hasDays => days > 0;

    /// <summary>
    /// Hours come from totalHours, so spans of a day or more keep counting: 90061 seconds formats
    /// as "25:01:01".
    /// </summary>
    public string hmsFormat => string.Format("{0:00}:{1:00}:{2:00}", totalHours, minutes, seconds);

    #endregion

    #region Protected Methods

    protected override bool Init()
    {
      return _sourceProperty.Initialize<float>();
    }

    protected override void PrepareData(ref bool changed)
    {
      changed = true;
      ResetTime(false);
    }

    private void ResetTime(bool send)
    {
      var time = _sourceProperty.Get<float>();
      _timeSpan = System.TimeSpan.FromSeconds(time);
      if(send)
      {
        OnDataChanged();
      }
      if (_dynamic)
      {
        this.RestartCoroutine(C_Update);
      }
    }

    protected override IEnumerable<object> GetDataSources()
    {
      yield return _sourceProperty.GetTarget();
    }

    #endregion

    private IEnumerator C_Update()
    {
      // 1f / 2 is 0.5 seconds between refreshes.
      yield return new UnityEngine.WaitForSeconds(1f / 2);
      ResetTime(true);
    }
  }
}
