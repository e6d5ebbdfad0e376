/*
 * Loads a translation table from a CSV asset and serves strings and optional fonts for one
 * selected language. Awake parses the header row and all data rows. SetLanguage then picks the
 * closest header column for a locale code and copies that column into an id-to-text dictionary
 * that Get and SetLabel read. Until SetLanguage runs, Get returns only the id itself.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Noodle.Gdpr.Localization
{
	[System.Serializable]
	public class FontOverride
	{
		public string LanguageCode;
		public Font Font;
	}
	
	public class LocalizationSettings : MonoBehaviour
	{
		[SerializeField] TextAsset LocalizationCsv;
		[SerializeField] FontOverride[] FontOverrides;

		List<string> csvHeaders = new List<string>(50);
		List<List<string>> csvRows = new List<List<string>>(50);
		Dictionary<string, string> currentTranslations = new Dictionary<string, string>();

		public string CurrentLanguageCode { get; private set; }
		public string CurrentTranslatedLanguage { get; private set; }
		
		void Awake()
		{
			ReadCsv();
		}

		public void SetLanguage(string languageCode)
		{
			languageCode = string.IsNullOrEmpty(languageCode)
				? GetSystemRegionCode()
				: languageCode;

			CurrentLanguageCode = languageCode;
			UpdateCurrentTranslations();
		}

		public static string GetSystemRegionCode()
		{
			return PreciseLocale.GetLanguageID();
		}

		public static string GetSystemLanguageCode()
		{
			return PreciseLocale.GetLanguage();
		}

		void ReadCsv()
		{
			using (var stream = new MemoryStream(LocalizationCsv.bytes))
			using (var parser = new CsvFileReader(stream, EmptyLineBehavior.Ignore))
			{
				// The header row names the language columns, and column 0 of each data row holds
				// the string id.
				if (parser.ReadRow(csvHeaders))
				{
					parser.ReadAll(csvRows);
				}
			}
		}

		void UpdateCurrentTranslations()
		{
			currentTranslations.Clear();

			var languageIndex = FindIndexOfClosestLanguageMatch(CurrentLanguageCode);
			CurrentTranslatedLanguage = csvHeaders[languageIndex];
			
			for (int i = 0; i < csvRows.Count; i++)
			{
				var id = csvRows[i][0];
				if (string.IsNullOrEmpty(id))
				{
					continue;
				}

				var translation = csvRows[i][languageIndex];
				// Add throws on a duplicate id, and a row shorter than the chosen column throws at
				// the index above.
				currentTranslations.Add(id, translation);
			}
		}

		int FindIndexOfClosestLanguageMatch(string languageCodeFromSystem)
		{
			// Example: "pt_BR" becomes "pt-BR" and is matched against a header containing
			// "[pt-BR]". If none matches, dropping the last part tries "[pt]", and if that also
			// fails, column 1, the first language, is used.
			languageCodeFromSystem = languageCodeFromSystem.Replace("_", "-");
			var index = csvHeaders.FindIndex(s => s.Contains("[" + languageCodeFromSystem + "]"));
			if (index >= 0)
			{
				return index;
			}

			if (languageCodeFromSystem.Contains("-"))
			{
				var parts = languageCodeFromSystem.Split('-');
				if (parts.Length >= 2)
				{
					string languageOnly = string.Join("-", parts, 0, parts.Length - 1);
					index = csvHeaders.FindIndex(s => s.Contains("[" + languageOnly + "]"));
					if (index >= 0)
					{
						return index;
					}
				}
			}

			Debug.LogFormat("[GdprLocalization] Locale header [{0}] not found in translations file. Fallback to first language.", languageCodeFromSystem);
			return 1;
		}

		public string Get(string id)
		{
			string result = id;
			// A missing id logs an error and returns the id itself, so the label shows the key
			// instead of staying blank.
			if (!currentTranslations.TryGetValue(id, out result))
			{
				Debug.LogErrorFormat("[GdprLocalization] Failed to get translations for id ({0}), CurrentLocale ({1})", id, CurrentLanguageCode);
				result = id;
			}

			return result;
		}

		public FontOverride GetFontOverride()
		{
			return FontOverrides.FirstOrDefault(x => 
			{
				// LanguageCode is a comma-separated list, so "ja, ko" becomes ["ja","ko"]. It is
				// compared with the raw CurrentLanguageCode, not with the matched header.
				var languages = x.LanguageCode.Replace(" ", string.Empty).Split(',');
				return languages.Contains(CurrentLanguageCode);
			});
		}

		public void SetLabel(Text label, string id)
		{
			label.text = Get(id);

			var fontOverride = GetFontOverride();
			if (fontOverride != null)
			{
				label.font = fontOverride.Font;
			}
		}
	}
}
