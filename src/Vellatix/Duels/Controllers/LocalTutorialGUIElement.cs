/*
 * Bindable data source that reports whether its assigned tutorial step is done. While enabled, it
 * listens for step completions and signals a data change, so bound UI re-reads isTutorialComplete.
 */
using UnityEngine;
using Vellatix.Binding;

namespace Vellatix.Duels
{
  public class LocalTutorialGUIElement : DataSource
  {
    [SerializeField] private LocalTutorialFrameBaseStepInfo _step;
    private GUIFormInfo _frameInfo;
    private LocalFrameTutorial _frameTutorial;

    protected override void OnEnable() {
      base.OnEnable();
      LocalTutorialController.LocalFrameTutorialStepCompleted += LocalTutorialController_LocalFrameTutorialStepCompleted;
    }

    protected override void OnDisable() {
      base.OnDisable();
      LocalTutorialController.LocalFrameTutorialStepCompleted -= LocalTutorialController_LocalFrameTutorialStepCompleted;
    }

    private void LocalTutorialController_LocalFrameTutorialStepCompleted() {
      OnDataChanged();
    }

    public bool isTutorialComplete {
      // No step assigned counts as complete.
      get { return _step != null ? _step.IsCompleted() : true; }
    }
  }
}
