/*
 * Item view whose Continue action asks the app to apply an action crate.
 */
namespace Vellatix.Duels
{
	public class ActionCrateGUIItemView : ProfileActionGUIItemView {
		public void Continue () {
			App.instance.ApplyActionCrate();
		}
	}
}
