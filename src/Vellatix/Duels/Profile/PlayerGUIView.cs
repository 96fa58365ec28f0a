/*
 * Binds a Player held by the GUI item view to display properties. Each getter fetches the item
 * again and walks from player to character to stats.
 */
using System.Collections.Generic;

namespace Vellatix.Duels
{
	public class PlayerGUIView : GUIItemView
	{
		protected Player player
		{
			get { return GetItem<Player>(); }
		}

		public Character character
		{
			get { return player.character; }
		}

		public List<CharacterStat> stats
		{
			get { return character.stats; }
		}

		public string name
		{
			get { return player.name; }
		}
	}
}
