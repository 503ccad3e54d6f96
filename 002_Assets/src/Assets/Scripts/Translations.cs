/*
 * Reads a string by id from LocalizationManager and turns escaped newline sequences into real line
 * breaks, returning an empty string for unknown ids.
 */
using UnityEngine;

public class Translations
{

	public static string Get (string id)
	{
		LocalizedText txt = LocalizationManager.Get (id);

		if (txt != null) {
			return GetText (txt.text);
		}

		return string.Empty;
	}

	public static string GetText (string newText)
	{
		newText = newText.Replace ("\\\\n", "\n");
		return newText;
	}
}
