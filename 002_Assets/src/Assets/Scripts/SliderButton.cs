/*
 * Slider handle: a press sets dragging, a drag follows the touch's x through the interface camera,
 * and a release calls the slider's SetNewValue.
 */
using UnityEngine;

public class SliderButton : Touchable 
{
	public Slider slider;

	public override void OnTouchDown (Vector2 touchPosition)
	{
		slider.dragging = true;
	}

	public override void OnTouchUp ()
	{
		slider.SetNewValue ();
	}

	public override void OnTouchDrag (Vector2 touchPosition)
	{
		Vector3 worldPos = TouchManager.instance.interfaceCamera.ScreenToWorldPoint (touchPosition);
		transform.position = new Vector3 (worldPos.x, transform.position.y, transform.position.z);
	}

}
