/*
 * Loads one language's strings and font from Resources and serves them by id. A static constructor
 * runs Init, which reads the LocalizationSettings asset and the forced-English preference;
 * RefreshLang then picks English or the system language, and SwitchTo checks it against the
 * settings. LoadLang maps the id to a resource name, and EnsureCurrentLanguageResource swaps the
 * loaded LanguageResource and font only when that name changes. A real change refreshes every
 * active label. Lookups read the shared localizedStrings dictionary, which holds the strings of
 * the last resource that loaded successfully.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LocalizationManager
{


    public static string langPrefs = null;
    /// <summary>
    /// LoadLang sets this before the resource is loaded, so it holds the requested id even when
    /// loading that resource fails.
    /// </summary>
    public static string currentLangId = DefaultLangId;

    private enum LanguageLoadResult
    {
        None,
        StayedSame,
        LoadedNew,
        Error

    }

    static LocalizationManager()
    {
        // Exceptions from Init are swallowed, so a failed start leaves the dictionary empty and
        // text lookups return the missing-string placeholder.
        try
        {
            Init();
        }
        catch (System.Exception)
        {

        }
    }

    private const string PrefsKey = "Lang";
    private const string ForcedPrefsKey = "ForcedEn";
    public const string DefaultLangId = "en";
    private const string DefaultLangResourceName = "main";
    private const string TranslationsPath = "Languages";
    private const string SettingsPath = "LocalizationSettings";
    private const string LangResourceNamePrefix = "langres-";
    private const string NoStringPlaceholder = "#ARGH";
    private const string InvalidFormatPlaceholder = "#FOARGH";

    private static LocalizationSettings settings;
    private static LanguageResource langResource;
    /// <summary>
    /// Keyed by LocalizedText.id and rebuilt from scratch on each successful resource load; a later
    /// duplicate id overwrites an earlier one.
    /// </summary>
    private static Dictionary<string, LocalizedText> localizedStrings = new Dictionary<string, LocalizedText>();

    public static Font CurrentFont
    {
        get;
        private set;
    }

    /// <summary>
    /// Starts true, but Load replaces it from prefs during Init; a missing prefs key reads as 0, so
    /// English is not forced on a first run.
    /// </summary>
    private static bool forceEnglish = true;
    public static bool ForceEnglish
    {
        get
        {
            return forceEnglish;
        }

        set
        {
            // Only a real change reloads the language and writes prefs, so setting the same value
            // again does nothing.
            if (forceEnglish != value)
            {
                forceEnglish = value;
                RefreshLang();
                Save();
            }
        }
    }

    public static void Init()
    {
        settings = Resources.Load<LocalizationSettings>(SettingsPath);
        // Without the settings asset nothing is loaded, and the fields keep their defaults.
        if (!settings)
        {
            return;
        }

        Load();

        RefreshLang();
    }

    public static bool Has(string id)
    {
        return localizedStrings.ContainsKey(id);
    }

    public static LocalizedText Get(string id)
    {
        LocalizedText locText;
        if (localizedStrings.TryGetValue(id, out locText))
        {
            return locText;
        }

        return null;
    }

    /// <summary>
    /// Get size modifier
    /// </summary>
    /// <returns>text size modifier. Returns 1 if size modifier is not defined for current language ID
    /// (or current langword ID is not supported)</returns>
    public static float GetSize(string id)
    {
        LocalizedText locText;
        if (localizedStrings.TryGetValue(id, out locText))
        {
            return locText.size_mod;
        }

        return 1f;
    }

    /// <summary>
    /// Returns nicely formatted and translated text.
    /// </summary>
    public static string GetText(string id)
    {
        var loc = Get(id);
        if (loc != null)
        {
            return loc.text;
        }

        return NoStringPlaceholder;
    }

    public static string GetText(string id, params string[] args)
    {
        var loc = Get(id);
        if (loc != null)
        {
            var value = loc.text;
            try
            {
                // Example: text "{0} pts" with args {"5"} gives "5 pts"; a text that refers to {1}
                // when only one argument is passed throws and yields the invalid-format
                // placeholder.
                return string.Format(value, args);
            }
            catch (System.Exception)
            {
                return InvalidFormatPlaceholder;
            }
        }

        return NoStringPlaceholder;
    }

    public static void SwitchTo(string langId)
    {
        // Recursion goes at most one level deep, because the fallback call passes DefaultLangId,
        // which either exists or returns at once.
        if (!HasLanguage(langId))
        {
            // if the requested lang is not defined then
            // -- skip if it's english already
            // -- otherwise try switching to english.
            if (langId == DefaultLangId)
            {
                return;
            }
            SwitchTo(DefaultLangId);
            return;
        }

        // Save stores only the forced-English flag, not langId.
        LoadLang(langId);
        Save();
    }

    public static bool HasLanguage(string langId)
    {
        return settings.HasLanguage(langId);
    }

    public static List<string> GetAllDefinedLanguages()
    {
        return settings.AllDefinedLanguages;
    }

    private static bool LoadLanguageResource(string assetName)
    {
        langResource = Resources.Load<LanguageResource>(TranslationsPath + "/" + assetName);

        if (langResource)
        {
            // The dictionary is cleared only after the asset has loaded, so a failed load keeps
            // the previous language's strings.
            localizedStrings.Clear();
            foreach (var loc in langResource.localizedStrings)
            {
                localizedStrings[loc.id] = loc;
            }

            return true;
        }

        return false;
    }

    private static void UnloadLanguageResource()
    {
        if (langResource)
        {
            Resources.UnloadAsset(langResource);
        }
    }

    private static bool LoadFont(LanguageResource res)
    {
        if (!res)
        {
            return false;
        }
        return LoadFont(res.fontName);
    }

    private static bool LoadFont(string name)
    {
        Font newFont = null;

        // With no fonts configured, CurrentFont keeps its previous value.
        if (settings.fonts.Length == 0)
        {
            return false;
        }
        // The font whose name matches is chosen; otherwise the first listed font is used, so any
        // non-empty fonts array produces a font and updates CurrentFont.
        newFont = System.Array.Find(settings.fonts, (Font f) =>
        {
            return f.name == name;
        });

        if (!newFont)
        {
            newFont = settings.fonts[0];
        }


        if (newFont != null)
        {
            CurrentFont = newFont;
            return true;
        }

        return false;
    }

    private static LanguageLoadResult EnsureCurrentLanguageResource(string langId)
    {
        // Example: a language whose resourceId is "de" loads Languages/langres-de, while an
        // undefined one resolves to Languages/langres-main.
        string resourceName = LangResourceNamePrefix + langId;

        // While no resource is loaded, including after a failed load, this branch reports
        // LoadedNew even if this load fails again.
        if (!langResource)
        {
            LoadLanguageResource(resourceName);
            LoadFont(langResource);
            return LanguageLoadResult.LoadedNew;
        }

        // Comparing against the asset name detects a switch; the old asset is unloaded before the
        // new one replaces it.
        if (langResource.name != resourceName)
        {
            UnloadLanguageResource();
            LoadLanguageResource(resourceName);
            LoadFont(langResource);
            return LanguageLoadResult.LoadedNew;
        }

        return LanguageLoadResult.StayedSame;
    }

    private static void Load()
    {
        forceEnglish = PlayerPrefs.GetInt(ForcedPrefsKey) == 1;
    }

    private static void Save()
    {
        PlayerPrefs.SetInt(ForcedPrefsKey, forceEnglish ? 1 : 0);
        PlayerPrefs.Save();
    }

    private static string GetResourceForLanguage(string langId)
    {
        var resourceId = settings.GetLanguageResourceName(langId);
        if (resourceId != null)
        {
            return resourceId;
        }

        return DefaultLangResourceName;
    }

    private static void RefreshLang()
    {
        // Uses the forced flag, or asks LocalizationUtils for the system language id with
        // DefaultLangId passed as its fallback argument.
        string newLang = forceEnglish
            ? DefaultLangId
            : LocalizationUtils.GetSystemLanguageId(DefaultLangId);

        SwitchTo(newLang);
    }

    private static void LoadLang(string langId)
    {
        currentLangId = langId;

        var loadingResult = EnsureCurrentLanguageResource(GetResourceForLanguage(langId));

        // Labels are refreshed only when a resource was loaded, so switching between ids that
        // share a resource changes nothing on screen.
        if (loadingResult != LanguageLoadResult.StayedSame)
        {
            RefreshLabels();
        }
    }

    private static void RefreshLabels()
    {
        // FindObjectsOfType returns only active objects, so inactive labels are not updated here.
        var activeLabels = Object.FindObjectsOfType<LocalizedLabel>();
        foreach (LocalizedLabel locLabel in activeLabels)
        {
            locLabel.Refresh();
        }

        var activeLabelsCanvas = Object.FindObjectsOfType<LocalizedLabelCanvas>();
        foreach (LocalizedLabelCanvas locLabel in activeLabelsCanvas)
        {
            locLabel.Refresh();
        }
    }

    private static string GetTag()
    {
        return "[LocalizationManager] ";
    }
}
