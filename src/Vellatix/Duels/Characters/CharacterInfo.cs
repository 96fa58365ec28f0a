/*
 * Describes one character as a database item. It carries serialized offsets for position, rotation
 * and scale, and it loads the character's prefabs through DBUtils under fixed keys.
 * InstantiateBattleController picks the plain or mirrored battle prefab and clones it at a given
 * position. The other Load methods only return what DBUtils.Load gives for each key.
 */
using System;
using UnityEngine;

namespace Vellatix.Duels
{
    public class CharacterInfo : DBItem
    {
        /// <summary>
        /// Read through customOffset. The three vectors below are only exposed through getters, and
        /// this class never applies them itself.
        /// </summary>
        [SerializeField]
        private bool _customOffsets;
        
        [SerializeField] 
        private Vector3 _customPositionOffset = Vector3.zero;
        
        [SerializeField] 
        private Vector3 _customRotationOffset = Vector3.zero;
        
        /// <summary>
        /// Defaults to one, while position and rotation default to zero, because those are the
        /// values that leave a transform unchanged.
        /// </summary>
        [SerializeField]
        private Vector3 _customScaleOffset = Vector3.one;

        public bool customOffset
        {
            get { return _customOffsets; }
        }
        
        public Vector3 customPositionOffset
        {
            get { return _customPositionOffset; }
        }

        public Vector3 customRotationOffset
        {
            get { return _customRotationOffset; }
        }

        public Vector3 customScaleOffset
        {
            get { return _customScaleOffset; }
        }

        /// <summary>
        /// Same as passing false for isMirrored.
        /// </summary>
        public BattleCharacterController InstantiateBattleController(Vector3 pos)
        {
            return InstantiateBattleController(pos, false);
        }
        
        /// <summary>
        /// isMirrored picks the MirroredBattleController key instead of BattleController, and the
        /// clone always starts with identity rotation.
        /// </summary>
        public BattleCharacterController InstantiateBattleController(Vector3 pos, bool isMirrored)
        {
            BattleCharacterController controller = !isMirrored ? LoadBattleController() : LoadMirroredBattleController();
            return UnityEngine.Object.Instantiate(controller, pos, Quaternion.identity);
        }
        
        public BattleCharacterController LoadBattleController()
        {
            return DBUtils.Load<BattleCharacterController>(this, "BattleController");
        }

        public BattleCharacterController LoadMirroredBattleController()
        {
            return DBUtils.Load<BattleCharacterController>(this, "MirroredBattleController");
        }

        /// <summary>
        /// Menu views use keys separate from the battle controllers, so each context can load its
        /// own prefab.
        /// </summary>
        public CharacterView LoadMenuView()
        {
            return DBUtils.Load<CharacterView>(this, "MenuView");
        }

        public CharacterView LoadMenuMirroredView()
        {
            return DBUtils.Load<CharacterView>(this, "MenuMirroredView");
        }

        public CharacterView LoadView()
        {
            return DBUtils.Load<CharacterView>(this, "View");
        }
        
        /// <summary>
        /// The head is also loaded as a CharacterView, under the key Head.
        /// </summary>
        public CharacterView LoadHeadView()
        {
            return DBUtils.Load<CharacterView>(this, "Head");
        }
    }
}
