/*
 * Tutorial step with text, localized from the key "<asset name>@Line".
 */
namespace Vellatix.Duels
{
  public class LocalTutorialFrameTextStepInfo : LocalTutorialFrameBaseStepInfo
  {
    public string line {
      get { return DBText.Localize(name + "@Line"); }
    }
  }
}
