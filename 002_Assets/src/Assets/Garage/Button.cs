/*
 * On touch release, Invokes control's method named by methodName.
 */
using UnityEngine;

public class Button : Touchable{
	public MonoBehaviour control;
	public string methodName;

	public override void OnTouchUp(){
		control.Invoke(methodName, 0f);
	}
}
