/*
 * Context view for picking a character part. The opener passes a callback; choosing a part hands
 * it to that callback and closes the context, and choosing nothing just closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


namespace Vellatix.Duels
{
    public class SelectItemGUIView : GUIView
    {
        private Action<CharacterPart> _callBack;

        public SelectItemGUIView()
        {
        }

        public override void OnParams(object[] args)
        {
            base.OnParams(args);
            // A direct cast, so a first argument that is not an Action<CharacterPart> throws here.
            if (args.Length > 0) { _callBack = (Action<CharacterPart>)args[0]; }
        }

        public void OnSelectPart(object item)
        {
            if (item == null)
            {
                CloseContext();
                return;
            }

            // An item that is not a CharacterPart is passed on as null.
            CommonUtils.SafeInvoke(_callBack, item as CharacterPart);
            CloseContext();
        }

        private GUIContext GetContext()
        {
            return GetComponent<GUIContext>();
        }
        /// <summary>
        /// Needs a GUIContext on the same object; its info identifies which context to hide.
        /// </summary>
        private void CloseContext()
        {
            GUIContexts.instance.Hide(GetContext().info);
        }
    }
}
