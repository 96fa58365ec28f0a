/*
 * Tutorial step asset linked to an optional previous step; it completes only once the steps before
 * it are complete and the controller has it marked.
 */
using UnityEngine;

namespace Vellatix.Duels
{
  public class LocalTutorialFrameBaseStepInfo : ScriptableObject {
    [SerializeField] private LocalTutorialFrameBaseStepInfo _prevStep;

    public bool IsCompleted() {
      return IsReadyToCheck() && LocalTutorialController.instance.IsStepCompleted(this);
    }

    public bool IsReadyToCheck() {
      return _prevStep == null || _prevStep.IsCompleted();
    }

  }
}
