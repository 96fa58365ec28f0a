/*
 * Shows a single reward, either inside a list item or as a popup or frame opened with parameters.
 * OnParams stores the reward and an optional close callback, resolves the part when the reward
 * carries one, and dismisses the view at once when no reward is given. Take runs the callback and
 * then closes whichever container hosts the view. The is* properties let bindings choose a layout
 * by reward kind.
 */
using UnityEngine;
using System;

namespace Vellatix.Duels
{
    public class RewardGUIView : GUIView
    {
        [SerializeField] private GUIEffect _effect;

        private Action onClose;

        private Reward _reward;
        /// <summary>
        /// When no reward came through OnParams, this falls back to the item of a GUIListItem on
        /// the same object and caches it; it stays null if there is neither.
        /// </summary>
        public Reward reward
        {
            get
            {
                if (_reward == null)
                {
                    var item = GetComponent<GUIListItem>();
                    _reward = item != null ? item.item as Reward : null;
                }
                return _reward;
            }
        }

        private CharacterPart _part = null;
        public CharacterPart part { get { return _part; } }

        private ProfileAction _action = null;
        public ProfileAction action { get { return _action; } }

        public bool isPart { get { return _part != null; } }
        public bool isAction { get { return _action != null; } }
        public bool isMasteryPoint { get { return reward is MasteryPointReward; } }
        public bool isKeys { get { return reward is KeyReward; } }
        public bool isRelegation { get { return reward is RelegationReward; } }
        public bool isWinstreakReward { get { return reward.isWinstreakReward; } }

        /// <summary>
        /// Only a character part is returned; every other reward kind gives null.
        /// </summary>
        public object rewardItem
        {
            get
            {
                if (isPart) { return _part; }
                if (isAction) { return null; }
                return null;
            }
        }

        /// <summary>
        /// Null unless the reward is a RelegationReward; newLeague and newDivisionLeagueIndex read
        /// through it and so need isRelegation to be true.
        /// </summary>
        public DivisionInfo newDivision { get { return !isRelegation ? null : (_reward as RelegationReward).divisionInfo; } }
        public LeagueInfo newLeague { get { return newDivision.league; } }
        public string newLeagueName { get { return isRelegation ? newDivision.title : "NONE"; } }

        /// <summary>
        /// One-based for display: indexInLeague 0 shows as 1.
        /// </summary>
        public int newDivisionLeagueIndex { get { return newDivision.indexInLeague + 1; } }


        public int keysAmount { get { return isKeys ? (_reward as KeyReward).amount : 0; } }

        public override void OnParams(object[] args)
        {
            base.OnParams(args);

            // With no arguments there is nothing to show, so the view closes at once.
            if (args.Length == 0)
            {
                Take();
                return;
            }

            // Assigning the field first makes the reward getter return it instead of falling back
            // to the list item; a first argument that is not a Reward leaves it null and closes
            // the view.
            _reward = args[0] as Reward;
            if (reward == null)
            {
                Take();
                return;
            }

            // Only part rewards fill _part, which drives isPart and rewardItem.
            if (reward is CharacterPartReward) { _part = (reward as CharacterPartReward).characterPart; }

            // A second argument, if present, becomes the callback that Take runs; a value that is
            // not an Action leaves it null.
            if (args.Length > 1) { onClose = args[1] as Action; }
        }

        protected override void OnShow()
        {
            base.OnShow();
            if (_effect != null) { _effect.Play(true); }
        }

        public void Take()
        {
            // The callback runs before the view is hidden.
            CommonUtils.SafeInvoke(onClose);

            // A popup is hidden through GUIPopups using the popup info from the DBResource on the
            // same object; otherwise a frame is closed; with neither component nothing closes.
            if (GetComponent<GUIPopup>() != null)
            {
                GUIPopups.instance.Hide(GetComponent<DBResource>().item as GUIPopupInfo);
            }
            else if (GetComponent<GUIFrame>() != null)
            {
                GetComponent<GUIFrame>().Close();
            }
        }

    }
}
