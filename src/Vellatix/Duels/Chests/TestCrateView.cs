/*
 * Builds a chest model from a serialized CrateInfo on Start, parents and sets it up under this
 * transform, and plays its create or open animation with empty callbacks.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class TestCrateView : Singleton<TestCrateView>
    {
        [SerializeField]
        private CrateInfo _crateInfo;

        public ChestAnimator crate
        {
            get;
            private set;
        }

        protected override TestCrateView GetThis()
        {
            return this;
        }

        private void Start()
        {
            CreateCrate();
        }


        public void CreateCrate()
        {
            // Each call replaces the previous model, so repeated calls never leave two chests.
            if (crate != null)
                Destroy(crate.gameObject);

            crate = DBUtils.LoadPrefab<ChestAnimator>(_crateInfo).Clone();
            crate.transform.parent = transform;
            crate.Setup();

            GameLayers.SetLayer(crate.gameObject, GameLayers.SceneCharacter);

            crate.Create(() =>
                {
                });
        }

        public void OpenCrate()
        {
            // Relies on a model already existing, which Start creates.
            crate.Open(() =>
                {
                });
        }
    }
}
