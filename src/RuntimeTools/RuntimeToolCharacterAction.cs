/*
 * Debug panel that records every battle action either player starts and shows the actions as a
 * grid of 30 by 30 icons. Clicking an icon passes that action's database item to ShowDBItem. Show
 * subscribes to both player controllers once a battle is running. The event handler appends to the
 * shared list that Show draws and that the Clear button empties.
 */
using UnityEngine;
using System.Collections.Generic;
using Vellatix;
using Vellatix.Duels;

public class RuntimeToolCharacterAction : RuntimeToolDBItemsDetector {
	List<BattleAction> _usedActions;
	/// <summary>
	/// True while handlers are attached to the current battle's controllers; reset when the battle
	/// controller is gone, so the next battle subscribes again.
	/// </summary>
	bool _subscribed;
	public override void Show ()
	{
		Subscribe ();
		
		if (_usedActions == null) {
			_usedActions = new List<BattleAction>();	
		}
		
		if (Button ("Clear")) {
			_usedActions.Clear ();
		}
		
		
		int count = 0;
		bool isHorizontal = false;
		
		// Rows are opened and closed by the counter. Traced through it, 12 actions give rows of 6,
		// 5 and 1 icons.
		_usedActions.ForEach( a=> {
			
			GUISpriteInfo icon = DBUtils.Load<GUISpriteInfo>(a.info, "Sprite");
			
			if (count < 5 && isHorizontal == false) {
				GUILayout.BeginHorizontal();
				isHorizontal = true;
			}
			
			if (GUILayout.Button(icon.sprite.texture, GUILayout.Width(30), GUILayout.Height(30))) {
				ShowDBItem(a.info);
			}
			
			if (count >= 5) {
				
				// if is horizontal
				if (isHorizontal) {
					isHorizontal = false;
					GUILayout.EndHorizontal();
					count = 0;
				} // if 
			} // if
			
			count++;
			
		});
		
		// if is horizontal
		if (isHorizontal) {
			// Closes a row the loop left open, so that every BeginHorizontal has a matching
			// EndHorizontal.
			isHorizontal = false;
			GUILayout.EndHorizontal();
			count = 0;
		} // if 

	} // method Show
	
	
	void Subscribe()
	{
		// Runs on every Show, so subscribing waits until the battle controller and both player
		// controllers exist.
		if (!_subscribed && Singleton<BattleController>.instance != null 
		    && Singleton<BattleController>.instance.player1Controller != null && Singleton<BattleController>.instance.player2Controller != null) {
			
			_subscribed = true;
			Singleton<BattleController>.instance.player1Controller.ActionStartExecute += Controller_ActionStartExecute;
			Singleton<BattleController>.instance.player2Controller.ActionStartExecute += Controller_ActionStartExecute;
			
		} else {
			
			if (_subscribed && Singleton<BattleController>.instance == null) {
				
				_subscribed = false;
			} // if 
		} // if
	} // method Subscribe
	
	void Controller_ActionStartExecute (BattleAction action)
	{
		// An action can arrive before Show has created the list.
		if (_usedActions == null) {
			_usedActions = new List<BattleAction>();
		} // if 
		
		_usedActions.Add (action);
	} // event Controller_ActionStartExecute
	
} // class RuntimeToolCharacterAction
