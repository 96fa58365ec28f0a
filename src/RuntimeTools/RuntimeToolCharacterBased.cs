/*
 * Base for debug tools that act on the character view. During a battle this is player one's view;
 * otherwise it is the first CharacterView found in the scene.
 */
using UnityEngine;
using Vellatix;
using Vellatix.Duels;

public abstract class RuntimeToolCharacterBased : RuntimeTool {
	
	public CharacterView GetCharacterView () {
		
		if (Singleton<BattleController>.instance == null) {
			
			return Object.FindObjectOfType<CharacterView>();
			
		} else {
			
			return Singleton<BattleController>.instance.player1Controller.GetComponent<CharacterView>();
			
		} // if 
	} // method GetCharacterView
	
} // class RuntimeToolCharacterBased
