/*
 * Keeps a UI Text's font in step with LocalizationManager.CurrentFont, applying it on Awake and on
 * each enable, and falling back to the built-in Arial font when no current font is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontLabelCanvas : MonoBehaviour
{
	[SerializeField]
	protected Text display;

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
		display = GetComponent<Text> ();
	}
}
