/*
 * DB entry pairing a GUI form with the tutorial steps checked on it.
 */
using UnityEngine;

namespace Vellatix.Duels
{
  public class LocalTutorialFrameInfo : DBItem
  {
    public GUIFormInfo formForCheck;
    public LocalTutorialFrameBaseStepInfo[] frameSteps;
  }
}
