/*
 * Static helpers that turn language names into short codes and short codes into display names.
 * Init captures the device language from Application.systemLanguage and derives its short code
 * with GetShort. GetCurrentLang reads a short code saved in PlayerPrefs and returns an upper-case
 * name, and LangVal normalises one code alias.
 */
using UnityEngine;

public static class LanguageController
{
    /// <summary>
    /// Holds the English name until Init runs, so callers that read it early get English.
    /// </summary>
    public static string systemLanguage = SystemLanguage.English.ToString();
    /// <summary>
    /// Null until Init runs.
    /// </summary>
    public static string systemLangShort;
    public static void Init()
    {
        systemLanguage = Application.systemLanguage.ToString();
        systemLangShort = GetShort(systemLanguage);
    }

    /// <summary>
    /// Takes the SystemLanguage enum name as text, e.g. "German" gives "de"; matching is exact and
    /// case-sensitive.
    /// </summary>
    public static string GetShort(string langLong)
    {
        string shortLang = string.Empty;

        switch (langLong)
        {

            case "English":
                shortLang = "en";
                break;
            case "German":
                shortLang = "de";
                break;
            case "Spanish":
                shortLang = "es";
                break;
            case "Hungarian":
                shortLang = "hu";
                break;
            case "French":
                shortLang = "fr";
                break;
            case "Indonesian":
                shortLang = "id";
                break;
            case "Italian":
                shortLang = "it";
                break;
            case "Dutch":
                shortLang = "nl";
                break;
            case "Polish":
                shortLang = "pl";
                break;
            case "Portuguese":
                shortLang = "pt";
                break;
            case "Russian":
                shortLang = "ru";
                break;
            case "Thai":
                shortLang = "th";
                break;
            case "Turkish":
                shortLang = "tu";
                break;
            case "Vietnamese":
                shortLang = "vn";
                break;
            case "Japanese":
                shortLang="jap";
                break;
            case "Korean":
                shortLang="kor";
                break;
            // Any unlisted name, including null or one with different casing, falls back to "en".
            default:
                shortLang = "en";
                break;
        }
        return shortLang;
    }

    public static string GetCurrentLang()
    {
        // A missing "lang" key yields an empty string, which, like any unlisted code, reaches the
        // default and returns "ENGLISH"; a stored "ru", for example, returns "RUSSIAN".
        string strLang = PlayerPrefs.GetString("lang", string.Empty);
        string langResult = string.Empty;

        switch (strLang)
        {
            case "en":
                langResult = "ENGLISH";
                break;
            case "de":
                langResult = "GERMAN";
                break;
            case "es":
                langResult = "SPANISH";
                break;
            case "hu":
                langResult = "HUNGARIAN";
                break;
            case "fr":
                langResult = "FRENCH";
                break;
            case "id":
                langResult = "INDONESIAN";
                break;
            case "it":
                langResult = "ITALIAN";
                break;
            case "nl":
                langResult = "DUTCH";
                break;
            case "pl":
                langResult = "POLISH";
                break;
            case "pt":
                langResult = "PORTUGUESE";
                break;
            case "ru":
                langResult = "RUSSIAN";
                break;
            case "th":
                langResult = "THAI";
                break;
            case "tr":
                langResult = "TURKISH";
                break;
            case "vn":
                langResult = "VITNAMESE";
                break;
            case "brazil":
                langResult = "BRAZILIAN";
                break;
            case "kor":
                langResult = "KOREAN";
                break;
            case "jap":
                langResult = "JAPANESE";
                break;
            default:
                langResult = "ENGLISH";
                break;
        }

        return langResult;

    }

    public static string LangVal(string langShort)
    {
        // Maps the "en2" alias to "en"; every other value, null included, comes back unchanged.
        if (langShort == "en2")
        {
            return "en";
        }
        else
        {
            return langShort;
        }
    }
}
