/*
 * Binding source for the player's profile header data. It reads values from App.instance.profile
 * on each access and stays disabled until the profile is initialized. Every profile key change
 * triggers a full data refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using Vellatix.Binding;

namespace Vellatix.Duels {
	public class ProfileDataSource : DataSource {
		public override bool sourceEnabled {
			get {
				// Each step of the chain is null-checked, so bindings never touch the profile
				// before the app and profile exist and have loaded.
				return App.instance != null && App.instance.profile != null && App.instance.profile.initialized;
			}
		}
		public string country {
			get {
				// A missing country gives "XX", which is then used as the CountryInfo DB key.
				return App.instance.profile.GetString("country", "XX");
			}
		}
		public int profileLevel {
			get {
				return App.instance.profile.GetInt32("level");
			}
		}
		public long exp {
			get {
				return App.instance.profile.GetInt64("exp");
			}
		}
		public long nextLevelExp {
			get {
				return App.instance.profile.GetInt64("nextLevelExp");
			}
		}
		public float expValue {
			get {
				// Float progress toward the next level, for example 250/1000 gives 0.25. When
				// nextLevelExp is 0, float division gives Infinity or NaN.
				return exp*1f/nextLevelExp;
			}
		}
		public string expString {
			get {
				return string.Format ("{0}/{1}", exp, nextLevelExp);
			}
		}
		public string softCurrency {
			get {
				return App.instance.profile.GetInt64("softCurrency").ToString();
			}
		}
		public string hardCurrency {
			get {
				return App.instance.profile.GetInt64("hardCurrency").ToString();
			}
		}
		public CountryInfo countryInfo {
			get {
				return DB.GetItem<CountryInfo>(country);
			}
		}
		public List<Mastery> masteries {
			get {
				return App.instance.profile.masteries;
			}
		}
		protected override void OnEnable () {
			base.OnEnable ();
			Profile.OnKeyChanged += OnKeyChanged;
		}
		protected override void OnDisable () {
			base.OnDisable ();
			Profile.OnKeyChanged -= OnKeyChanged;
		}
		void Start () {
			// Pushes data once at start, because no key change may arrive before the first
			// display.
			OnDataChanged();
		}
		void OnKeyChanged (string key, object value) {
			OnDataChanged();
		}
	}
}
