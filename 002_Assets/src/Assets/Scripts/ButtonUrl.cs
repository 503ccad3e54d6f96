/*
 * Opens the configured URL when the touch is released.
 */
using UnityEngine;

public class ButtonUrl : Touchable
{
	public string url;
	
	public override void OnTouchUp()
	{
		Application.OpenURL(url);
	}
}
