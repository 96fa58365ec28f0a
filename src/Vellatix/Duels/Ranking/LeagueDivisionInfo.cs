/*
 * Database asset type, creatable from the asset menu, that adds no fields to DBItem.
 */
namespace Vellatix.Duels {
	using UnityEngine;
	using UnityEngine.UI;

	[CreateAssetMenu(menuName = "Duels infos/Ranking/League Division", fileName = "LeagueDivisionInfo.asset")]
	public class LeagueDivisionInfo : DBItem {
		
	}
} // namespace Vellatix.Duels
