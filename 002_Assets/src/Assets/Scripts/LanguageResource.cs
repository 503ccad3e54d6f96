/*
 * Asset that holds one language's font name and its list of localized strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageResource : ScriptableObject
{

	public string fontName;
	public List<LocalizedText> localizedStrings = new List<LocalizedText> ();
}
