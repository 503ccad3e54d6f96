/*
 * Asset that lists the available fonts and the language ids, each with the resource name it maps
 * to; LocalizationManager queries it to check ids and to resolve resource names.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class LocalizationSettings : ScriptableObject
{
    [Serializable]
    public class Language
    {
        public string id;
        public string resourceId;
    }

    public Font[] fonts;
    public List<Language> languages = new List<Language>();

    private List<string> allDefinedLanguages = new List<string>();
    public List<string> AllDefinedLanguages
    {
        get
        {
            // The id cache is private and not serialized, so it starts empty; it is rebuilt only
            // when its count differs from the count of languages.
            if (allDefinedLanguages.Count != languages.Count)
            {
                RefreshAllDefinedLanguages();
            }
            return allDefinedLanguages;
        }
    }

    public bool HasLanguage(string langId)
    {
        return languages.FindIndex((Language l) =>
        {
            return l.id == langId;
        }) >= 0;
    }

    public Language GetLanguage(string langId)
    {
        // Returns the first entry with that id, or null, which GetLanguageResourceName turns into
        // a null name.
        return languages.Find((Language l) =>
        {
            return l.id == langId;
        });
    }

    public string GetLanguageResourceName(string langId)
    {
        var lang = GetLanguage(langId);
        return lang == null ? null : lang.resourceId;
    }


    private void RefreshAllDefinedLanguages()
    {
        allDefinedLanguages.Clear();

        foreach (var l in languages)
        {
            allDefinedLanguages.Add(l.id);
        }
    }
}
