/*
 * Drives the popup that compares a candidate part, the item bound to the view, with the part of
 * the same type on the profile's character. An optional Action in the parameters enables equipping
 * through Ok. The IsBetter overloads mark affixes that beat the matching entry on the other part.
 */
using System;
using System.Linq;

namespace Vellatix.Duels
{
    public class CharacterPartCompareGUIView: GUIItemView
    {
        private Action _onOk;

        protected override void OnShow()
        {
            base.OnShow();
        }

        protected override void OnHide()
        {
            base.OnHide();
        }

        public override void OnParams(params object[] args)
        {
            base.OnParams(args);

            // Only a second argument that is an Action is taken; otherwise _onOk keeps any value
            // it already had.
            if (args.Length > 1 && args[1] is Action)
                _onOk = (Action) args[1];
        }

        public CharacterPart newPart
        {
            get {
                // Every read also removes the part from ProfileLocalData's new list, including
                // reads made inside existedPart and GetOtherPart.
                Singleton<ProfileLocalData>.instance.RemoveFromNew(GetItem<CharacterPart>());
                return GetItem<CharacterPart>();
            }
        }

        public bool canEquip
        {
            get { return _onOk != null; }
        }

        public CharacterPart existedPart
        {
            get { return Singleton<App>.instance.profile.character.PartByType(newPart.info.type); }
        }

        public void Ok()
        {
            if (_onOk != null)
                CommonUtils.SafeInvoke(_onOk);
            // The popup is hidden whether or not a callback was set.
            GUIPopups.instance.Hide(GetComponent<GUIPopup>().info);
        }

        public void Exchange()
        {
            Singleton<App>.instance.ClanGetFromStorage(newPart.id);
        }

        private CharacterPart GetOtherPart(CharacterPart part)
        {
            // Parts are matched by reference, and a part that is neither of the two yields null.
            if (newPart == part)
                return existedPart;
            if (existedPart == part)
                return newPart;
            return null;
        }

        public bool IsBetter(CharacterPart part, ResistanceAffix affix)
        {
            var otherPart = GetOtherPart(part);
            if (otherPart == null) return false;
            var otherAffix = otherPart.resistances.Where(a => a.info == affix.info).FirstOrDefault();
            // True when the other part lacks this resistance or has a strictly lower value; for
            // example, 15 against 10 is better, but 10 against 10 is not.
            return otherAffix == null || affix.value > otherAffix.value;
        }

        public bool IsBetter(CharacterPart part, BattleResultModificator modificator)
        {
            var otherPart = GetOtherPart(part);
            if (otherPart == null) return false;
            var otherModificator = otherPart.battleResultModifiers.Where(m => m.info == modificator.info).FirstOrDefault();
            return otherModificator == null || modificator.value > otherModificator.value;
        }
    }
}
