/*
 * Debug panel that rewrites the player's character parts from two buttons, drawn each time Show
 * runs. One button builds a random part set, with one entry per part type, as a loosely typed
 * dictionary document and hands it to the profile character's ApplyParts. The other swaps in
 * configured replacement parts one at a time through ReplacePart. Each swapped part keeps the
 * current part's id, rarity, quality, level and stat. Part types, and the parts grouped under each
 * type, are cached on the first press of the random button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vellatix;
using Vellatix.Json;
using Vellatix.Duels;

public class RuntimeToolCharacter : RuntimeTool {

	
	/// <summary>
	/// Filled on a press of the randomize button and reused afterwards; rebuilt only while null or
	/// empty.
	/// </summary>
	CharacterPartTypeInfo[] _partTypes;
	/// <summary>
	/// Every cached part type maps to the parts whose type is that object, which may be an empty
	/// array.
	/// </summary>
	Dictionary<CharacterPartTypeInfo, CharacterPartInfo[]> _partsByType;
	
	public override void Show () {


		RandomizeCharacter();
		FromPartReplacements ();
	} // func Show
	
	void RandomizeCharacter() {
		
		
		if (Button ("Randomize character parts")) {
			
			if (_partTypes == null || _partTypes.Length == 0) {
				
				_partTypes = DB.GetItems<CharacterPartTypeInfo>().ToArray();
				CharacterPartInfo[] allParts = DB.GetItems<CharacterPartInfo>().ToArray();
				
				// Grouped in one pass over all parts so that later presses only pick from ready
				// arrays.
				_partsByType = _partTypes.ToDictionary(t => t, t => allParts.Where(p => p.type == t).ToArray());
				
			} // if
			
			List<IDictionary<string, object>> partList = new List<IDictionary<string, object>> ();
			
			_partTypes.ForEach( t => {			
				
				CharacterPartInfo info = _partsByType[t].RandomItem ();
				
				// The id is a random float in [0, 100000] turned into text, so two parts share an
				// id only by chance. Rarity, quality and level are fixed. The stat value is an int
				// from 10 to 99, because the integer Random.Range excludes its maximum.
				Dictionary<string, object> part = new Dictionary<string, object> {
					{"__id", UnityEngine.Random.Range (0f, 100000f).ToString()},
					{"__type", t.name},
					{"info", info.name},
					{"rarity", "Rarity1"},
					{"quality", "Quality1"},
					{"lvl", 24},
					{"stat", new Dictionary<string, object> {{"info", DB.GetItems<CharacterStatInfo>().RandomItem().name}, {"value", UnityEngine.Random.Range (10, 100)}}},
				};
				
				partList.Add (part); 
			});
			
			
			Dictionary<string, object> document = new Dictionary<string, object>();
			
			// The parts go in as an array under the key "parts", which is the document's only key.
			document.Add("parts", partList.ToArray());
			
			Singleton<App>.instance.profile.character.ApplyParts(document);
			
			
		} // if
	} // method RandomizeCharacter
	
	void FromPartReplacements()
	{
		if (Button ("Load from parts replacements")) {
			
			Dictionary<string, object> document = new Dictionary<string, object> ();
			List<IDictionary<string, object>> parts = new List<IDictionary<string, object>> ();
			List<CharacterPart> currentParts = Singleton<App>.instance.profile.character.parts;
			
			
			// take from replacements

			CharacterPartInfo[] partReplacements = GameDefaults.instance.partsReplacements.replacementParts;
			CharacterPartTypeInfo[] partTypes = DB.GetItems<CharacterPartTypeInfo>().ToArray();
			
			partTypes.ForEach (t => {
				
				IDictionary<string, object> part = null;
				
				// Only the first replacement of each type is used, and types without a replacement
				// keep their current part untouched.
				CharacterPartInfo replacement = partReplacements.Where(p => p.type == t).FirstOrDefault();
				CharacterPart currentPart = currentParts.Where(p => p.info.type == t).FirstOrDefault();
				
				if (replacement != null) {
					
					// Expects the character to already wear a part of this type, since that part's
					// stat, id, rarity, quality and level are copied and only info changes.
					IDictionary<string, object> stat = new Dictionary<string, object> {
						{"info", currentPart.statInfo.name},
						{"value", currentPart.statValue}
					};
					
					part = new Dictionary<string, object> {
						{"__id", currentPart.id},
						{"__type", t.name},
						{"info", replacement.name},
						{"rarity", currentPart.rarity.name},
						{"quality", currentPart.quality.name},
						{"lvl", currentPart.lvl},
						{"stat", stat}
					};
					
					// The part is nested under the key "part" because GetDecoding is given the
					// wrapping document and that key to decode a CharacterPart.
					Dictionary<string, object> partDocument = new Dictionary<string, object> ();
					partDocument.Add("part", part);
					
					Singleton<App>.instance.profile.character.ReplacePart(JsonCodingUtils.GetDecoding<CharacterPart>(partDocument, "part", null));
				} // if
				
				
				
			});
			
			



		} // if
	} // method FromPartReplacements
	
	
}
