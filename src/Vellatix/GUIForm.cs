/*
 * Form bound to its database item type. Init looks up the item, and CloseWithOptions asks the
 * module for that type to hide it, but only when the module is not blocked and the form is ready,
 * or still showing with the Force flag.
 */
namespace Vellatix
{
    public class GUIForm<TItem> : GUIFormBase where TItem : GUIFormInfo
    {
        private TItem _info;

        public TItem info { get { return _info; } }

        protected override void Init()
        {
            _info = DBUtils.GetDBItem<TItem>(this);
        }

        public override void CloseWithOptions(ShowOptions options)
        {
            var module = GUIModule<TItem>.instance;
            if (module.blocked)
                return;
            bool force = options.IsFlag(ShowOptions.Force);
            var state = module.GetState(info);
            if ((state == GUIModuleState.Showing && force) || state == GUIModuleState.Ready)
            {
                module.Hide(info, options);
            }
        }
    }
}
