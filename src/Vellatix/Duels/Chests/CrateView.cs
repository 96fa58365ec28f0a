/*
 * Singleton that places a chest model for the player's pending crate under its own transform and
 * plays its opening. CreateAndShowCrate waits each frame until there is a profile with an
 * unclaimed crate or reward. It then builds the model from that crate's asset, preferring the
 * granted crate over the reward. After a model is built it raises CrateChanged so that listening
 * views refresh.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Vellatix.Duels
{
    public class CrateView : Singleton<CrateView>
    {
        public event Action CrateChanged;

        public void CreateAndShowCrate()
        {
            CreateAndShowCrate(false);
        }

        public void CreateAndShowCrate(bool force)
        {
            // The coroutine is started by name so that this StopCoroutine call can cancel a
            // pending wait; a second request replaces the first rather than running beside it.
            StopCoroutine("C_CreateAndShowCrate");
            StartCoroutine("C_CreateAndShowCrate", force);
        }

        private IEnumerator C_CreateAndShowCrate(bool force)
        {
            _defaultAngles = transform.rotation.eulerAngles;

            // && binds tighter than ||, so the loop keeps waiting while there is no profile, or
            // while both the reward and the crate are null.
            while (Singleton<App>.instance.profile == null || Singleton<App>.instance.profile.unclaimedReward == null && Singleton<App>.instance.profile.unclaimedCrate == null)
                yield return null;

            ShowCrate(force);
        }

        private void ShowCrate(bool force)
        {
            if (Singleton<App>.instance.profile.unclaimedCrate != null)
            {
                CreateView(Singleton<App>.instance.profile.unclaimedCrate.info, force);
            }
            else
            {
                CreateView(Singleton<App>.instance.profile.unclaimedReward.info, force);
            }
        }

        private void CreateView(CrateInfo info, bool force)
        {
            if (_currentInfo == info && !force)
                return;

            if (_crateView != null)
                DestroyImmediate(_crateView.gameObject);

            ChestAnimator crateAsset = null;
            // Lookup order: the item named by assetKey first, then the info's own prefab, then the
            // game default.
            var realAsset = DB.GetItem<CrateInfo>(info.assetKey);

            if (realAsset != null)
            {
                crateAsset = DBUtils.LoadPrefab<ChestAnimator>(realAsset);
            }
            else
            {
                crateAsset = DBUtils.LoadPrefab<ChestAnimator>(info);
            }

            if (crateAsset == null)
                crateAsset = GameDefaults.instance.defaultCrate;

            _crateView = crateAsset.Clone();

            // If cloning fails, CrateChanged is not raised and Open later does nothing.
            if (_crateView == null)
                return;

            _crateView.transform.SetParent(transform);

            _crateView.Setup();

            GameLayers.SetLayer(_crateView.gameObject, GameLayers.SceneCharacter);

            CommonUtils.SafeInvoke(CrateChanged);
        }

        protected override CrateView GetThis()
        {
            return this;
        }

        public void Open(Action onOpened)
        {
            // With no model, onOpened is never called, so callers waiting on it get no callback.
            if (_crateView == null)
                return;

            _crateView.Open(onOpened);
        }

        private Vector3 _defaultAngles;

        private ChestAnimator _crateView;

        private CrateInfo _currentInfo;
    }
}
