/*
 * Lets a UI event mark its assigned tutorial step done through LocalTutorialController.
 */
using UnityEngine;

namespace Vellatix.Duels
{
  public class LocalTutorialStepCompleteButton : MonoBehaviour
  {
    [SerializeField] private LocalTutorialFrameBaseStepInfo _step;

    public void CompleteStep() {
      LocalTutorialController.instance.CompleteStep(_step);
    }
  }
}
