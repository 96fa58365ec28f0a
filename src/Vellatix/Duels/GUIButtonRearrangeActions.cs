/*
 * Reads the list's items in their index order and keeps those that are BattleActionOrderItem. It
 * renumbers them 0, 1, 2 in that order and sends them to App, passing GoBack as the callback. With
 * no such items it goes back at once. GoBack loads the menu, opening the back frame when one is
 * set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels {
    public class GUIButtonRearrangeActions : MonoBehaviour {
        [SerializeField] GUIList _itemsSource;
        [SerializeField] GUIFrameInfo _backFrame;

        public void Rearrange () {
            var actionsList = new List<BattleActionOrderItem>();

            var listItems = _itemsSource.currentListItems.ToList();
            // Items are ordered by their position in the list, not by their previous action index.
            listItems.Sort(listItem => listItem.index);
            listItems.Select(listItem => listItem.item).ForEach(i => {
                var itemOrderItem = i as  BattleActionOrderItem;
                if (itemOrderItem != null)
                {
                    actionsList.Add(itemOrderItem);
                }
                else
                {
                    Debug.LogWarning("List items is not character action");
                }
            });
            if (actionsList.Count > 0)
            {
                // Renumbering makes the indexes contiguous, e.g. items at list positions 2, 5 and
                // 7 get indexes 0, 1 and 2.
                for (int i = 0; i < actionsList.Count; i++)
                {
                    var action = actionsList[i];
                    action.index = i;
                }
                actionsList.Sort(a => a.index);
                App.instance.RearrangeActions(actionsList.ToArray(), GoBack);
            }
            else
            {
                GoBack ();
            }
        }

        void GoBack() {
            if (_backFrame != null) {
                SceneLoader.instance.LoadMenu(_backFrame);
            } else {
                SceneLoader.instance.LoadMenu();    
            }            
        }
    }
}
