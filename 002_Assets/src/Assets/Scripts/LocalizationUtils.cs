/*
 * Maps Unity's SystemLanguage values to short language ids and looks up the id for the device's
 * current language, returning the caller's default for any language not in the table.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationUtils : MonoBehaviour
{
	public static readonly Dictionary<SystemLanguage, string> langToIdMap = new Dictionary<SystemLanguage, string> {
		{ SystemLanguage.English, "en" },
		{ SystemLanguage.Polish, "pl" },
		{ SystemLanguage.German, "de" },
		{ SystemLanguage.Danish, "dk" },
		{ SystemLanguage.Spanish, "es" },
		{ SystemLanguage.French, "fr" },
		{ SystemLanguage.Indonesian, "id" },
		{ SystemLanguage.Italian, "it" },
		{ SystemLanguage.Japanese, "jp" },
		{ SystemLanguage.Korean, "ko" },
		{ SystemLanguage.Dutch, "nl" },
		{ SystemLanguage.Portuguese, "pt" },
		{ SystemLanguage.Russian, "ru" },
		{ SystemLanguage.Thai, "th" },
		{ SystemLanguage.Turkish, "tr" },
		{ SystemLanguage.Chinese, "zh" },
		{ SystemLanguage.ChineseSimplified, "zhs" },
		{ SystemLanguage.ChineseTraditional, "zht" },
        { SystemLanguage.Arabic, "ar" },
        { SystemLanguage.Unknown, "xx" }
    };

	public static string GetSystemLanguageId (string defaultLanguageId)
	{
		// Swedish is not listed, so GetSystemLanguageId("en") returns "en". Unknown is listed, so
		// it yields "xx" rather than the default.
		return langToIdMap.ContainsKey (Application.systemLanguage) ? langToIdMap [Application.systemLanguage] : defaultLanguageId;
    }
}
