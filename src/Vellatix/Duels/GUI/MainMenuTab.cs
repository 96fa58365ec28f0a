/*
 * Asset that pairs a menu page's frame info with its icon and tutorial lock.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class MainMenuTab : ScriptableObject
    {
        public GUIFrameInfo frame;
        public Sprite icon;
        public LocalTutorialFrameBaseStepInfo lockedByTutorialStep;
    }
}
