/*
 * Presents one ResistanceAffix to the GUI. Value, title, colour and damage type come from the
 * affix that GetItem returns. Comparison data comes from parent views, which are looked up on
 * every access. When a CharacterPartTypeDetailGUIView parent exists, it supplies a changed value
 * that is compared with the current one to produce a difference, a prefix and better or worse
 * flags. Without that parent, the changed value equals the current value, so the difference is 0
 * and both flags are false.
 */
using System.Linq;
using Vellatix;
using Vellatix.Duels;
using UnityEngine;

namespace Vellatix.Duels
{
    public class ResistanceAffixGUIItemView : GUIItemView
    {
        private ResistanceAffix affix
        {
            get { return GetItem<ResistanceAffix>(); }
        }

        public DamageTypeInfo damageType
        {
            // Finds the DamageTypeInfo whose damageType matches the affix's own. If none matches,
            // it falls back to RandomItem over all DamageTypeInfo items.
            get { return DB.GetItems<DamageTypeInfo>().Where(dti => dti.damageType == affix.info.damageTypeInfo.damageType).FirstOrDefault() ?? DB.GetItems<DamageTypeInfo>().RandomItem(); }
        }

        public int value
        {
            get { return affix.value; }
        }

        public string title
        {
            get { return affix.info.GetTitle(); }
        }
        
        public string titleShort
        {
            get { return damageType.title_temp; }
        }

        public Color color
        {
            get { return affix.info.damageTypeInfo.color; }
        }
        
        private CharacterPartGUIView partGUIView
        {
            get { return GetComponentInParent<CharacterPartGUIView>(); }
        }

        public bool isBetter
        {
            // This is false when no CharacterPartGUIView parent exists.
            get { return partGUIView != null && partGUIView.IsBetter(affix); }
        }
        
        private CharacterPartTypeDetailGUIView typeView
        {
            get { return GetComponentInParent<CharacterPartTypeDetailGUIView>(); }
        }
        
        public int changedStatValue
        {
            get { return typeView == null ? value : typeView.GetChangedResistanceValue(affix.info); }
        }
        
        public int changedStatValueDiff
        {
            // Example: value 10 with changed value 15 gives 5 and the prefix "+". A changed value
            // of 7 gives -3 and an empty prefix.
            get { return changedStatValue - value; }
        }
        
        public string changedValuePrefix
        {
            get { return isChangedBetter ? "+" : string.Empty; }
        }

        public bool isChangedWorse
        {
            get { return changedStatValue < value; }
        }

        public bool isChangedBetter
        {
            get { return changedStatValue > value; }
        }
    }
}
