/*
 * Presents the profile's inventory parts as a grid list and decides what tapping a part does.
 * UpdateView copies the inventory into allParts. Sort then rebuilds parts from allParts by the
 * chosen method and direction, Filter narrows it to currentType, and FillByEmpty pads it with
 * placeholder objects before inventoryViewChanged is raised. Any change of sort, direction or
 * filter reruns that whole chain, and so do login, character and inventory change events while the
 * view is enabled. The mode decides whether selecting a part opens the compare popup or
 * disassembles it, and a static copy of the mode carries it from one showing to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vellatix.Json;
using UnityEngine;
using UnityEngine.UI;
using FacebookUtils = Vellatix.FacebookUtils;
using CommonUtils = Vellatix.CommonUtils;
using JsonUtils = Vellatix.JsonUtils;

namespace Vellatix.Duels{
	public class InventoryGUIView:GUIView {
		
		public enum SortBy{
			None,
			Type,
			Rarity,
			Stat,
			BestOfType
		}
		public enum SortDirection{
			Direct,
			Inverse
		}
		public enum Mode{
			CompareEquip,
			Disassemble,
			Breading,
			Details
		}

		public event Action inventoryViewChanged;

		private Character _characterClone;

		/// <summary>
		/// BestOfType is the default even though sortItems does not offer it, so it stays in effect
		/// until a dropdown choice replaces it.
		/// </summary>
		private SortBy _sortMethod = SortBy.BestOfType;
		private SortDirection _sortDirection;

		private Mode _mode;
		/// <summary>
		/// This field is static, so every instance shares it; OnShow restores _mode from it, but
		/// only SwitchDisassemble writes it, so a SwitchModes change lasts only until the next
		/// showing.
		/// </summary>
		private static Mode _cachedMode;

		Inventory inventory{
			get{
				return Singleton<App>.instance.profile.inventory;
			}
		}

		public CharacterPartTypeInfo currentType{get;private set;}
		public CharacterPartTypeInfo[] types{get;private set;}
		public List<object> allParts{get;private set;}
		public List<object> parts{get;private set;}
		public Mode mode { get { return _mode; } }
		public bool equip{ get{ return mode == Mode.CompareEquip;}}
		public bool disassemble{ get{ return mode == Mode.Disassemble;}}
		public bool breeding { get { return mode == Mode.Breading; } }
		public CharacterPart firstBreedingPart { get; private set; }

		public int partsCount{get{ return inventory.parts.Length;}}
		public int partsMaxCount{get{ return inventory.limit;}}
		public int currentMasteryPoints{get{ return GameDefaults.instance.masteryPoints.now;}}
		public int maxMasteryPoints{get{ return GameDefaults.instance.masteryPoints.now;}}		
		public bool isDetailsMode { get { return mode == Mode.Details || mode == Mode.CompareEquip; } }
		public bool isDisassembleMode { get { return mode == Mode.Disassemble; } }

		protected override void OnEnable(){
			base.OnEnable();
			App.OnLoginSuccess+=App_OnLoginSuccess;
			Singleton<App>.instance.profile.character.OnChanged+=App_OnLoginSuccess;		
			ProfileLocalData.DataChanged+=ProfileLocalData_DataChanged;
			Inventory.Changed+=Inventory_Changed;

			// OnDataChanged runs once before the rebuild, and UpdateView raises it again after
			// parts is filled.
			OnDataChanged();
			UpdateView();
		}

		protected override void OnDisable(){
			base.OnDisable();
			App.OnLoginSuccess-=App_OnLoginSuccess;
			Singleton<App>.instance.profile.character.OnChanged-=App_OnLoginSuccess;		
			ProfileLocalData.DataChanged-=ProfileLocalData_DataChanged;
			Inventory.Changed-=Inventory_Changed;
		}

		void ProfileLocalData_DataChanged(){
			OnDataChanged();
		}
		private void App_OnLoginSuccess(){
			UpdateView();
		}
		void Inventory_Changed(){
			UpdateView();
		}
			
		protected override void OnShow(){
			base.OnShow();
			if(types==null)types = DB.GetItems<CharacterPartTypeInfo>().ToArray();
			_mode = _cachedMode;
			UpdateView ();
		}

		public GUIDropdown.DropdownItem[] sortItems{
			get{
				var items = new List<GUIDropdown.DropdownItem>();
				items.Add(new GUIDropdown.DropdownItem{ item = SortBy.None , text = SortBy.None.ToString()});
				items.Add(new GUIDropdown.DropdownItem{ item = SortBy.Rarity , text = SortBy.Rarity.ToString()});
				items.Add(new GUIDropdown.DropdownItem{ item = SortBy.Type , text = SortBy.Type.ToString()});
				items.Add(new GUIDropdown.DropdownItem{ item = SortBy.Stat , text = SortBy.Stat.ToString()});
				return items.ToArray();
			}
		}
		public GUIDropdown.DropdownItem[] sortDirectionsItems{
			get{
				var items = new List<GUIDropdown.DropdownItem>();
				items.Add(new GUIDropdown.DropdownItem{ item = SortDirection.Direct , text = SortDirection.Direct.ToString()});
				items.Add(new GUIDropdown.DropdownItem{ item = SortDirection.Inverse , text = SortDirection.Inverse.ToString()});
				return items.ToArray();
			}
		}
		public GUIDropdown.DropdownItem[] filterItems{
			get{
				var items = new List<GUIDropdown.DropdownItem>();
				// The "All" entry carries a string rather than a type, and SelectFilter turns that
				// into a null type, which means no filtering.
				items.Add(new GUIDropdown.DropdownItem{ item = "All" , text = "All"});
				DB.GetItems<CharacterPartTypeInfo>().ForEach((CharacterPartTypeInfo t) =>{
					items.Add(new GUIDropdown.DropdownItem{ item = t, text = t.name });
				});
				return items.ToArray();
			}
		}

		public void SelectSortMethod(object obj){
			var val = obj as GUIDropdown.DropdownItem;
			if(val==null)
				return;
			Sort((SortBy)val.item, _sortDirection);
		}
		public void SelectSortDirection(object obj){
			var val = obj as GUIDropdown.DropdownItem;
			if(val==null)
				return;
			Sort(_sortMethod, (SortDirection)val.item);
		}
		public void SelectFilter(object obj){
			var val = obj as GUIDropdown.DropdownItem;
			if(val==null)
				return;
			var type = val.item is CharacterPartTypeInfo ? val.item as CharacterPartTypeInfo : null;
			FilterByCurrentType(type);
		}

		public void UpdateView(){
			// All three branches end in the same state: allParts holds exactly the current
			// inventory parts, rebuilt on every call.
			if (allParts == null) {
				allParts = new List<object>();
				allParts.AddRange(Singleton<App>.instance.profile.inventory.parts.Select(p => (object)p));
			} else if (allParts.Count == 0) {
				allParts.AddRange(Singleton<App>.instance.profile.inventory.parts.Select(p => (object)p));
			} else {
				allParts.Clear();
				allParts.AddRange(Singleton<App>.instance.profile.inventory.parts.Select(p => (object)p));
			}
			if(parts==null)
				parts = new List<object>();
			parts.Clear();
			// The order matters: Sort clears and refills parts from allParts, so filtering and
			// padding must come after it or they would be lost.
			Sort();
			Filter();
			FillByEmpty();

			OnDataChanged();
		}
		void FillByEmpty() {
			// Pads parts to 30 entries with bare objects that act as empty slots; 12 parts get 18
			// placeholders, while 35 parts get none because the negative count is clamped to 0.
			var count = 30 - parts.Count;
			count = count <= 0 ? 0 : count;
			for (var i = 0; i < count; i++) {
				parts.Add(new object());
			}
		}
		public void Sort(SortBy sortBy, SortDirection direction){
			_sortMethod = sortBy;
			_sortDirection = direction;
			UpdateView();
		}
		private void Sort(){
			parts.Clear();
			if(_sortMethod==SortBy.None){
				parts.AddRange(allParts);
			} else if(_sortMethod == SortBy.Type){
				// For each type in DB order, appends the parts of that type; Inverse then reverses
				// the whole result.
				DB.GetItems<CharacterPartTypeInfo>().ForEach((CharacterPartTypeInfo partType) => {
					parts.AddRange(allParts.Where(p =>{
						return (p as CharacterPart) == null || (p as CharacterPart).info.type == partType;
					}));
				});

				if(_sortDirection == SortDirection.Inverse)
					parts.Reverse();
			} else if(_sortMethod == SortBy.Rarity){
				parts.AddRange(allParts);
				parts.Sort(p => (p as CharacterPart) == null ? -1 : (p as CharacterPart).quality.index);
				// Here Direct reverses the key sort's order and Inverse keeps it, the opposite of
				// the Type branch; entries that are not parts use key -1.
				if(_sortDirection == SortDirection.Direct)
					parts.Reverse();
			} else if(_sortMethod == SortBy.Stat){
				parts.AddRange(allParts);
				parts.Sort(p => (p as CharacterPart) == null ? -1 : (p as CharacterPart).statValue);
				if(_sortDirection == SortDirection.Direct)
					parts.Reverse();
			} else if(_sortMethod == SortBy.BestOfType){
				parts.Clear();
				// Groups the parts by DB type, each group ordered by statValue and then reversed;
				// the sort direction is not used in this branch.
				var sortedByTypes = new Dictionary<CharacterPartTypeInfo, List<CharacterPart>>();
				DB.GetItems<CharacterPartTypeInfo>().ForEach((CharacterPartTypeInfo partType) => {
					var list = new List<CharacterPart>();
					list.AddRange(
						allParts.SelectNotNull(o => o as CharacterPart)
							.Where(p => p.info.type == partType)
					);
					list.Sort(p => p.statValue);
					list.Reverse();
					sortedByTypes.Add(partType, list);
				});

				// Interleaves the groups round by round: if type A holds a1, a2, a3 and type B
				// holds b1, the rounds give a1, b1, then a2, then a3, with types inside a round in
				// dictionary enumeration order.
				var maxCount = sortedByTypes.Max(kvp => kvp.Value.Count);
				for (int i = 0; i < maxCount; i++) {
					sortedByTypes.ForEach((KeyValuePair<CharacterPartTypeInfo, List<CharacterPart>> kvp) => {
						if (kvp.Value.Count > i) {
							parts.Add(kvp.Value[i]);
						}
					});
				}
			}
		}

		public void FilterByCurrentType(CharacterPartTypeInfo newType){
			currentType = newType;
			UpdateView();
		}
		private void Filter(){
			if(currentType==null)
				return;
			// Replaces parts with a new list that keeps every entry that is not a CharacterPart,
			// along with the parts of currentType.
			parts = parts.Where(p =>{
				return (p as CharacterPart) == null || (p as CharacterPart).info.type == currentType;
			}).ToList();
		}

		public void SwitchModes(){
			// Cycles CompareEquip to Disassemble to Breading and back to CompareEquip; Details
			// also goes to CompareEquip. _cachedMode is left unchanged.
			_mode = _mode == Mode.CompareEquip ? Mode.Disassemble : _mode == Mode.Disassemble ? Mode.Breading : Mode.CompareEquip;
			OnDataChanged();
		}
		public void SwitchDisassemble(){
			// Every mode other than Disassemble becomes Disassemble, and Disassemble becomes
			// CompareEquip; the result is cached for the next OnShow.
			_mode = _mode == Mode.Disassemble ? Mode.CompareEquip : Mode.Disassemble;
			_cachedMode = _mode;
			OnDataChanged();
		}

		public void Disassemble(CharacterPart part){
			// Runs only when the inventory reports success: the part leaves the shown list and
			// FillByEmpty adds a placeholder if the list drops below 30.
			var onSuccess = new Action(() => {
				parts.Remove(part);
				FillByEmpty();
				OnDataChanged();
			});
			Inventory.Disassemble(part, onSuccess);
		}

		public void Breed(CharacterPart part) {
			Debug.LogError("TODO: Make Breading: " + part.info.name, part.info);
			if (firstBreedingPart == null || part.info != firstBreedingPart.info) {
				firstBreedingPart = part;
			} else {				
				parts.Remove(firstBreedingPart);
				parts.Remove(part);
				var newPart = GenerateNewPart(firstBreedingPart, part);
				parts.Add(newPart);
				firstBreedingPart = null;
			}
			OnDataChanged();
		}

		/// <summary>
		/// Builds part data and decodes it into a new CharacterPart: a fresh GUID id, the info of
		/// origin1, the rarity of a randomly picked origin and the higher of the two levels.
		/// </summary>
		CharacterPart GenerateNewPart(CharacterPart origin1, CharacterPart origin2) {
			Dictionary<string, object> partData = new Dictionary<string, object>();
			partData.AddOrSet("__id", Guid.NewGuid().ToString());
			partData.AddOrSet("info", origin1.info.name);			
			partData.AddOrSet("rarity", new RarityInfo[] { origin2.rarity, origin1.rarity }.RandomItem().name);
			partData.AddOrSet("lvl", new int[] { origin1.lvl, origin2.lvl }.Max());

			var newBrms = new List<Dictionary<string, object>>();
			var brmInfos = DB.GetItems<BattleResultModificatorInfo>();
			// For every modifier info in DB that either origin has, the new part gets the larger
			// value, with a missing side counting as 0: values 3 and 7 give 7, and a lone 5 gives
			// 5.
			brmInfos.ForEach(info => {
				var hasInOrigin1 = origin1.battleResultModifiers.Select(brm => brm.info).Contains(info);
				var hasInOrigin2 = origin2.battleResultModifiers.Select(brm => brm.info).Contains(info);
				var hasOne = hasInOrigin1 || hasInOrigin2;

				if (hasOne) {
					var originalValue = Mathf.Max(hasInOrigin1 ? origin1.battleResultModifiers.Where(brm => brm.info == info).FirstOrDefault().value : 0, hasInOrigin2 ? origin2.battleResultModifiers.Where(brm => brm.info == info).FirstOrDefault().value : 0);
					var brmData = new Dictionary<string, object>();
					brmData.AddOrSet("info", info.name);
					brmData.AddOrSet("value", originalValue);
					newBrms.Add(brmData);
				}
			});
			var resistanceInfos = DB.GetItems<ResistanceAffixInfo>();
			var newResistances = new List<Dictionary<string, object>>();
			// Resistances follow the same rule as the modifiers.
			resistanceInfos.ForEach(info => {
				var hasInOrigin1 = origin1.resistances.Select(r => r.info).Contains(info);
				var hasInOrigin2 = origin2.resistances.Select(r => r.info).Contains(info);
				var hasOne = hasInOrigin1 || hasInOrigin2;

				if (hasOne) {
					var originalValue = Mathf.Max(hasInOrigin1 ? origin1.resistances.Where(r => r.info == info).FirstOrDefault().value : 0, hasInOrigin2 ? origin2.resistances.Where(r => r.info == info).FirstOrDefault().value : 0);
					var resistanceData = new Dictionary<string, object>();
					resistanceData.AddOrSet("info", info.name);
					resistanceData.AddOrSet("value", originalValue);
					newResistances.Add(resistanceData);
				}
			});

			partData.AddOrSet("brms", newBrms.ToArray());
			partData.AddOrSet("resistances", newResistances.ToArray());
			var statData = new Dictionary<string, object>();
			// The stat kind is picked at random from DB, while its value is the higher of the two
			// origins' stat values.
			statData.AddOrSet("info", DB.GetItems<CharacterStatInfo>().RandomItem().name);
			statData.AddOrSet("value", Mathf.Max(origin1.statValue, origin2.statValue));
			partData.AddOrSet("stat", statData);

			var data = new Dictionary<string, object>();
			data.AddOrSet("part", partData);
			return data.GetDecoding<CharacterPart>("part");
		}

		protected override void OnDataChanged(){
			base.OnDataChanged();
			CommonUtils.SafeInvoke(inventoryViewChanged);
		}

		public void OnScrollPageSelected(){
		}
		public void OnSelected(){
			// Selecting the page clears the unseen markers in the local profile data.
			Singleton<ProfileLocalData>.instance.ClearUnseen();
			OnDataChanged();
		}
		public void OnScrollPageDeselected(){
			// Leaving the page while in Disassemble goes back to CompareEquip and caches that
			// mode.
			if(_mode != Mode.CompareEquip){
				SwitchDisassemble();
			}
		}
		public void OnSelectPart(object partObject){
			// Details and CompareEquip open the compare popup, Disassemble disassembles the part,
			// and Breading does nothing here.
			if(_mode==Mode.CompareEquip || _mode == Mode.Details){
				ShowComparePopup(partObject);	
			} else if(_mode == Mode.Disassemble){
				Disassemble(partObject as CharacterPart);	
			}
		}
		public void ShowComparePopup(object partObject){
			CharacterPart part = partObject as CharacterPart;
			// Placeholder slots are not parts, so taps on empty cells are ignored.
			if(part == null) return;
			Singleton<GUIGame>.instance.CompareParts(part, () => {
				// The popup callback equips only a part that is not already equipped, and
				// verification runs only when profile.Equip succeeds; the verification result is
				// ignored.
				if(!CharacterPartUtils.IsEquipped(part)){
					if(Singleton<App>.instance.profile.Equip(part))
						Singleton<App>.instance.VerifyEquip(part,(equipped) => {});
				}
			});
		}

	}
}
