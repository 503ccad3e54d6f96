/*
 * Keeps a TextMesh's font matched to LocalizationManager.CurrentFont, reapplying it on Awake and
 * on each OnEnable, and uses Unity's built-in Arial whenever no current font is set.
 */
using UnityEngine;

public class FontLabel : MonoBehaviour
{
	[SerializeField]
	protected TextMesh display;

	public void Awake ()
	{
		Refresh ();
	}

	public void OnEnable ()
	{
		Refresh ();
	}

	public virtual void Refresh ()
	{
		RefreshFont ();
	}

	void RefreshFont ()
	{
		if (LocalizationManager.CurrentFont != display.font) {
			if (LocalizationManager.CurrentFont) {
				display.font = LocalizationManager.CurrentFont;
			} else {
				display.font = Resources.GetBuiltinResource<Font> ("Arial.ttf");
			}
		}
	}

	void Reset ()
	{
		display = GetComponent<TextMesh> ();
	}
}
