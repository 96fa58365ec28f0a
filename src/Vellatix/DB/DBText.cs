/*
 * Static localization table keyed by text key. CheckLoad fills it once: first from the default
 * language's "Text" asset, then from the current language on top of it. Keys the current language
 * lacks therefore keep their default-language text. Each "Text" asset is a JSON hash, and every
 * value is stored as its string form. Changing the current language, or calling ReloadText, clears
 * the table, refills it and raises textChanged. textLoaded fires after every fill. Item texts use
 * keys of the form itemName@key, and a lookup that misses returns the key itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Json = Vellatix.Json.Hash;

namespace Vellatix
{
	public static class DBText
	{
		public const string Separator = "@";

		public static event Action textLoaded;
		public static event Action textChanged;

		 public static SystemLanguage defaultLanguage = SystemLanguage.English;

		 static LanguageInfo _currentLanguage;
		 
		 public static LanguageInfo currentLanguage
		 {
			 get => _currentLanguage;
			 set => SetCurrentLanguage(value);
		 }
		 
		 static readonly Dictionary<string, string>	_locales = new Dictionary<string, string>();
		
		 static bool _loaded;

		 #region Public functions
		 //	Language
		 public static LanguageInfo GetLanguage(string name)
		 {
			 LanguageInfo language = DB.GetItem<LanguageInfo>(name);

			 // A disabled language is reported as null. LoadLanguage then warns and skips it, the
			 // same as a missing one.
			 if(language && !language.enabled) return null;
			 
			 return language;
		 }
		 
		 public static LanguageInfo GetLanguage(SystemLanguage language) => GetLanguage(language.ToString());
		 //
		 
		 //	Acess to inner dictionary
		 public static Dictionary<string, string> GetLocales()
		 {
			 CheckLoad();
			 
			 return _locales;
		 }
		 //
		 #endregion

		//---
		 
		 #region Text
		 public static void SetCurrentLanguage(LanguageInfo language)
		 {
			 // Setting the same language again does nothing and raises no event. Setting null
			 // reloads the default language alone.
			 if(_currentLanguage != language)
			 {
				 _currentLanguage = language;
				 
				 ReloadText();
			 }
		 }
		 
		 public static void ReloadText()
		 {
			 Reset();

			 CheckLoad();
			 
			 CommonUtils.SafeInvoke(textChanged);
		 }
		 #endregion
		 
		 //---
		 
		#region Private functions
		static void LoadLanguage(SystemLanguage language)
		{
			LanguageInfo	languageInfo = GetLanguage(language);
			
			if(!languageInfo)
			{
				Debug.LogWarning("No LanguageInfo with name: " + language);
				
				return;
			}

			LoadLanguage(languageInfo);
		}
		
		static void LoadLanguage(LanguageInfo langInfo)
		{
			TextAsset	textAsset = langInfo.Load<TextAsset>("Text");
			
			// A text that does not parse into a hash becomes an empty hash, so that language adds
			// no entries.
			Json.Hash	locales = Json.Hash.FromString(textAsset.text) ?? new Json.Hash();
			
			// The indexer overwrites entries, which is how the current language replaces
			// default-language texts.
			foreach(var pair in locales) _locales[pair.Key] = pair.Value.ToString();
		}
		
		static void Reset()
		{
			_locales.Clear();
			_loaded = false;
		}
		
		static void CheckLoad()
		{
			if(!_loaded)
			{
				_locales.Clear();
				
				LoadLanguage(defaultLanguage);
				
				// When the current language is the default language, the same file is loaded
				// twice; the second pass only rewrites equal values.
				if(_currentLanguage != null)
				{
					LoadLanguage(_currentLanguage);
				}
				
				_loaded = true;
				
				CommonUtils.SafeInvoke(textLoaded);
			}
		}
		#endregion
		
		//---
		
		#region Localization
		//	Item text
		public static string GetTextKey(this DBItem item, string key) => $"{item.name}{Separator}{key}";
		
		public static string GetText(this DBItem item, string key)
		{
			string	textKey = GetTextKey(item, key);
			
			return Localize(textKey);
		}
		
		public static string GetText(this DBItem item, string key, object arg)
		{
			string	textKey = GetTextKey(item, key);
			
			return Localize(textKey, arg);
		}
		
		public static string GetText(this DBItem item, string key, params object[] args)
		{
			string	textKey = GetTextKey(item, key);
			
			return Localize(textKey, args);
		}
		
		public static bool HasLocale(this DBItem item, string key) => IsLocalized(GetTextKey(item, key));
		
		//	Keys
		public static string Localize(this string key) => GetLocales().TryGetValue(key, out string text) ? text : key;
		/// <summary>
		/// A key with no entry formats the key text itself, so placeholders in the key are still
		/// filled.
		/// </summary>
		public static string Localize(this string key, object arg) => string.Format(Localize(key), arg);
		public static string Localize(this string key, params object[] args) => string.Format(Localize(key), args);
		
		public static bool IsLocalized(this string key) => GetLocales().ContainsKey(key);
		
		public static bool TryLocalize(this string key, out string text) => TryLocalize(key, out text, key);
		
		/// <summary>
		/// On a miss, text receives defaultText and the method returns false. The single-out
		/// overload passes the key as that default.
		/// </summary>
		public static bool TryLocalize(this string key, out string text, string defaultText)
		{
			if(GetLocales().TryGetValue(key, out text)) return true;
			
			text = defaultText;
			
			return false;
		}
		#endregion
	}
}
