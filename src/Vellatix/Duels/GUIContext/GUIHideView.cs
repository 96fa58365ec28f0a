/*
 * Base for hide components: subclasses implement Hide and use GetGUIItem to find what to hide.
 */
using UnityEngine;

namespace Vellatix.Duels
{	
	public abstract class GUIHideView<T1, T2> : MonoBehaviour where T1 : GUIForm<T2> where T2 : GUIFormInfo
	{
		public abstract void Hide();

		/// <summary>
		/// Returns the info of the T1 form on the same GameObject.
		/// </summary>
		protected T2 GetGUIItem() {
			
			T1 form = GetComponent<T1>();
			return form.info;
		}
	}
}
