/*
 * Parses localization CSV bytes into a table keyed by each row's first column, holding one string
 * per language. Each language enum value is also the index of its column in the row. TryGetString
 * maps a SystemLanguage to that column and looks the string up. ParseData must run first; until
 * then the lookup throws, the exception is caught and logged, and TryGetString returns false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Localization csv parser.
/// </summary>
public class LocalizationCSVParser
{
	/// <summary>
	/// Each value is a column index; nothing maps to column 2, so that column is never read.
	/// </summary>
	public enum LANGUAGE_KEY
	{
		ENGLISH = 1, //column 0 is keys


		CHINESE_SIMPLIFIED = 3, 
		CHINESE_TRAD = 4,
		FRENCH = 5,
		RUSSIAN = 6,
		SPANISH_MEX = 7,
		JAPANESE = 8,
		KOREAN = 9,
		PORT_BRA = 10,
		GERMAN = 11,
		ITALIAN = 12,
		INDO = 13
		
	}
	
	/// <summary>
	/// Rows whose field count differs from this are logged and skipped entirely.
	/// </summary>
	const int NUM_FIELDS = 14; 
	
	LANGUAGE_KEY[] 	m_allLanguages;
	Dictionary<string, Dictionary<LANGUAGE_KEY, string>> m_data;


	public LocalizationCSVParser()
	{
		;
	}

	public bool TryGetString( SystemLanguage language, string key, out string value )
	{
		try
		{
			var languageKey	= GetCSVKeyForSystemLanguage( language );
			// A missing key or language throws here; the catch below sets value to empty and
			// returns false.
			value = this.m_data[key][languageKey];
			return true;
		}
		catch( Exception e)
		{
			Debug.LogError( "[LocalizationCSVParser] TryGetString(" + language + ", " + key + ") failed with exception: " + e.ToString() );
			value = string.Empty;
			return false;
		}
	}

	public static LANGUAGE_KEY GetCSVKeyForSystemLanguage( SystemLanguage language )
	{
		switch( language )
		{
			case SystemLanguage.Chinese:			return LANGUAGE_KEY.CHINESE_SIMPLIFIED;
			case SystemLanguage.ChineseSimplified:	return LANGUAGE_KEY.CHINESE_SIMPLIFIED;
			case SystemLanguage.ChineseTraditional:	return LANGUAGE_KEY.CHINESE_TRAD;
			case SystemLanguage.French:				return LANGUAGE_KEY.FRENCH;
			case SystemLanguage.Russian:			return LANGUAGE_KEY.RUSSIAN;
			case SystemLanguage.Spanish:			return LANGUAGE_KEY.SPANISH_MEX;
			case SystemLanguage.Japanese:			return LANGUAGE_KEY.JAPANESE;
			case SystemLanguage.Korean:				return LANGUAGE_KEY.KOREAN;
			case SystemLanguage.Portuguese:			return LANGUAGE_KEY.PORT_BRA;
			case SystemLanguage.German:				return LANGUAGE_KEY.GERMAN;
			case SystemLanguage.Italian:			return LANGUAGE_KEY.ITALIAN;
			case SystemLanguage.Indonesian:			return LANGUAGE_KEY.INDO;
			case SystemLanguage.English:			return LANGUAGE_KEY.ENGLISH;
		}

		// return english for unknown languages
		Debug.LogWarning( "[LocalizationCSVParser] GetCSVKeyForSystemLanguage unknown SystemLanguage: " + language );
		// Any language without a case above falls back to the English column, after logging a
		// warning.
		return LANGUAGE_KEY.ENGLISH;
	}

	/// <summary>
	/// Returns true for exactly the languages that have their own case in
	/// GetCSVKeyForSystemLanguage.
	/// </summary>
	public static bool IsSystemLanguageSupported( SystemLanguage language )
	{
		switch( language )
		{
			case SystemLanguage.English:
			case SystemLanguage.Indonesian:
			case SystemLanguage.Italian:
			case SystemLanguage.Japanese:
			case SystemLanguage.Korean:
			case SystemLanguage.Portuguese:
			case SystemLanguage.Russian:
			case SystemLanguage.French:
			case SystemLanguage.German:
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional:
			case SystemLanguage.Spanish:
				return true;
		}
		return false;
	}
	
	public void ParseData( byte[] bytes )
	{
		if( m_data == null )
			m_data = new Dictionary<string, Dictionary<LANGUAGE_KEY, string>>();
		else
			m_data.Clear();

		// The language list is filled on the first parse and reused by later parses.
		if( m_allLanguages == null )
			m_allLanguages = (LANGUAGE_KEY[]) Enum.GetValues(typeof(LANGUAGE_KEY));


		

		var byteReader = new ByteReader( bytes );
		// The loop reads a fresh row before using one, so this first row is never stored, and
		// lineNumber 1 refers to the second row.
		BetterList<string> currentRow = byteReader.ReadCSV();
		int lineNumber = 0;
		while( currentRow != null )
		{
			currentRow = byteReader.ReadCSV();
			lineNumber++;
			if( currentRow != null )
			{
				if( currentRow.size != NUM_FIELDS )
				{
					Debug.LogWarning( "[LocalizationCSVParser] found " + currentRow.size + " fields on lineNumber " + lineNumber ) ;
					
				}
				else
				{
					var rowKey = currentRow[0];
				
					// If a key appears twice, the later row replaces the earlier one.
					m_data[rowKey] = new Dictionary<LANGUAGE_KEY, string>();
					
					//for each language (1 column per language)
					for( int i = 0; i < m_allLanguages.Length; i++ )
					{
						var langKey = m_allLanguages[i];
						// For example, FRENCH has the value 5, so the French string is read from
						// currentRow[5].
						var dataForLang = currentRow[(int)langKey]  ; 

						m_data[rowKey][langKey] = dataForLang;
					}
				}
			}
			
		}
	}
	
}
