/*
 * Shows a tutorial text popup for one step when this view appears, and again after each step
 * completion while it is enabled. CheckTutorialSteps returns early unless the step is unfinished,
 * its previous step is done, and this object's form is the one the step's frame checks. The form
 * comes from the Inspector, or else from a GUIFrame or GUIPopup on the same object. An optional
 * bool property on a data source adds one more gate before the popup opens.
 */
using UnityEngine;

namespace Vellatix.Duels
{
  public class LocalTutorialGUITipsPopupShow : GUIView
  {
    [SerializeField] private GUIFormInfo _formInfo;
    [SerializeField] private LocalTutorialFrameBaseStepInfo _stepInfo;
    [SerializeField, PropertyDelegateSettings(typeof(IDataSource), typeof(bool))]
    private PropertyDelegate _sourceProperty;
    [SerializeField] private bool _checkOnShow = true;

    protected override void OnEnable() {
      LocalTutorialController.LocalFrameTutorialStepCompleted += CheckTutorialSteps;
    }

    protected override void OnDisable() {
      LocalTutorialController.LocalFrameTutorialStepCompleted -= CheckTutorialSteps;
    }

    public override bool sourceEnabled {
      // The view's source is enabled only while the configured bool property also initializes.
      get { return base.sourceEnabled && _sourceProperty.Initialize<bool>(); }
    }

    protected override void OnShow() {
      base.OnShow();
      // Clearing _checkOnShow leaves the popup to completion events or an explicit Check call.
      if (_checkOnShow) {
        CheckTutorialSteps();
      }
    }

    private void CheckTutorialSteps() {

      if (_stepInfo == null) {
        return;
      }

      if (_stepInfo.IsCompleted()) {
        return;
      }

      if (_formInfo == null) {
        // The looked-up form is cached in _formInfo, so later checks skip the component search.
        if (GetComponent<GUIFrame>() != null) {
          _formInfo = GetComponent<GUIFrame>().info;
        } else if (GetComponent<GUIPopup>() != null) {
          _formInfo = GetComponent<GUIPopup>().info;
        }
        if (_formInfo == null) {
          return;
        }
      }

      if (LocalTutorialController.instance.CheckFrameTutorial(_stepInfo) == null) {
        return;
      }

      // Keeps the popup on the form the step belongs to, even when another view references the
      // same step.
      if (_formInfo != LocalTutorialController.instance.CheckFrameTutorial(_stepInfo).info.formForCheck) {
        return;
      }

      // Only text steps open a popup; other step types pass through silently.
      if (_stepInfo.IsReadyToCheck() && _stepInfo is LocalTutorialFrameTextStepInfo) {

        if (!string.IsNullOrEmpty(_sourceProperty.GetPropertyName())) {
          _sourceProperty.Initialize<bool>();
        }

        // With no property name set the popup always shows; otherwise the property must initialize
        // and read true.
        if (string.IsNullOrEmpty(_sourceProperty.GetPropertyName()) || (!string.IsNullOrEmpty(_sourceProperty.GetPropertyName()) && _sourceProperty.isInitialized && _sourceProperty.Get<bool>())) {
          GUIGame.instance.ShowTutorialPopup(_stepInfo as LocalTutorialFrameTextStepInfo);
        }
      }
    }

    public void Check() {
      CheckTutorialSteps();
    }
  }
}
