/*
 * Static registry of the current language's Translation and of every live LocalizableText. Setting
 * CurrentLanguage loads the "Localization/Localization" TextAsset from Resources, takes the JSON
 * property named after the language code, parses it into a new Translation and re-translates every
 * registered component. GetText loads the fallback language on first use.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace VCLocalization
{
	public static class LocalizationManager
	{
		public static readonly string[] SupportedLanguages = {
			"cs",
			"de",
			"en",
			"es",
			"fr",
			"it",
			"pl",
			"pt",
			"ru",
			"tr"
		};

		private static readonly string _fallbackLanguage = "en";

		private static Translation _currentTranslation;

		private static string _currentLanguage = "en";

		private static readonly HashSet<LocalizableText> _localizableTextComponents = new HashSet<LocalizableText>();

		public static string CurrentLanguage
		{
			get { return _currentLanguage; }
			set
			{
				// Also reloads when no translation exists yet, so the first assignment of "en"
				// still loads the data.
				if (_currentLanguage != value || _currentTranslation == null)
				{
					// An unsupported code is replaced by assigning the fallback through this same
					// property.
					if (!SupportedLanguages.Contains(value)) {
                        CurrentLanguage = _fallbackLanguage;
                        return;
					}
					_currentLanguage = value;
					_currentTranslation = new Translation();
					_currentTranslation.Parse(GetTranslationText());
					foreach (var localizableTextComponent in _localizableTextComponents)
					{
						localizableTextComponent.Translate();
					}
				}
			}
		}

		public static string GetText(string ids)
		{
			if (string.IsNullOrEmpty(ids))
			{
				return string.Empty;
			}

			// Lazily loads the fallback language the first time text is requested.
			if (_currentTranslation == null)
			{
				CurrentLanguage = _fallbackLanguage;
			}

			if (_currentTranslation != null)
			{
				return _currentTranslation.GetTranslation(ids);
			}

			return ids;
		}

		/// <summary>
		/// Looks up the key first and then formats the translated pattern with the given arguments.
		/// </summary>
		public static string GetText(string ids, params object[] parameters)
		{
			return string.Format(GetText(ids), parameters);
		}

		public static string GetTranslationText()
		{
            var asset = Resources.Load<TextAsset> (Path.Combine ("Localization", "Localization"));
            if (asset == null)
            {
                return null;
            }
            // Each top-level property is a language code, and its value is handed to
            // Translation.Parse as a block of key=value lines.
            var o = JObject.Parse(asset.text);
			foreach (var child in o.Children<JProperty>())
			{
				if(child != null && child.Name == _currentLanguage)
				{
					return child.Value.ToString();
				}
			}
            return null;
		}

		public static void AddLocalizableTextComponent(LocalizableText localizableText)
		{
			_localizableTextComponents.Add(localizableText);
		}

		public static void RemoveLocalizableTextComponent(LocalizableText localizableText)
		{
			_localizableTextComponents.Remove(localizableText);
		}
	}
}
