/*
 * Lets a list item holding a CharacterPart be dropped here to disassemble that part through the
 * parent InventoryGUIView. Entering remembers the dragged part and exiting clears it. A drop, from
 * either the Drop event or a direct DropPart call, disassembles only when the dropped part has the
 * same id as the remembered one.
 */
using UnityEngine.EventSystems;
using Object = System.Object;

namespace Vellatix.Duels
{
    public class GUIInventoryMasteriesDragNDrop : GUIDragNDrop
    {
        private CharacterPart _selectedPart;

        protected override void OnEnable()
        {
            base.OnEnable();
            // The handler is attached in OnEnable and removed in OnDisable, so it runs only while
            // this component is enabled.
            Drop += GUIDragNDrop_Drop;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Drop -= GUIDragNDrop_Drop;
        }

        private void GUIDragNDrop_Drop()
        {
            DropPart(null);
        }

        public override void OnDragEnter(BaseEventData pickEventData)
        {
            base.OnDragEnter(pickEventData);

            var selectedPart = GetCharacterPartFromDragObj();

			if (selectedPart == null)
				return;

            _selectedPart = selectedPart;
        }

        /// <summary>
        /// Follows dragObject to its container's GUIListItem and casts the item to CharacterPart;
        /// any missing link clears _selectedPart as a side effect and returns null.
        /// </summary>
        private CharacterPart GetCharacterPartFromDragObj()
        {
            if (dragObject == null)
            {
                _selectedPart = null;
                return null;
            }

            var listItem = dragObject.container.GetComponent<GUIListItem>();

            if (listItem == null)
            {
                _selectedPart = null;
                return null;
            }

            var part = listItem.item as CharacterPart;
            if (part == null)
            {
                _selectedPart = null;
                return null;
            }

            return part;
        }

        public void OnDragExit(BaseEventData pickEventData)
        {
            _selectedPart = null;
        }

        public void DropPart(BaseEventData dropEventData)
        {
			// No part was remembered on entry, so there is nothing to disassemble.
			if (_selectedPart == null)
				return;

			var dropPart = GetCharacterPartFromDragObj();

	        if (dropPart == null)
		        return;

			// Object.Equals compares the ids by value, so a part with a different id than the one
			// entered with is ignored.
			if (!Object.Equals(dropPart.id, _selectedPart.id))
				return;

            this.GetComponentInParent<InventoryGUIView>().Disassemble(_selectedPart);

            // Clearing the selection stops a second drop from disassembling the same part again.
            OnDragExit(null);
        }
	}
}
