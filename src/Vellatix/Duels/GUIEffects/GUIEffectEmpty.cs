/*
 * A GUIEffect whose progress updates do nothing, so it changes no transform or graphic.
 */
namespace Vellatix.Duels
{
    public class GUIEffectEmpty : GUIEffect
    {
        protected override void SetProgress(float percent)
        {
        }
    }
}
