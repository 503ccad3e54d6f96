/*
 * Turns horizontal drags into a player turnValue from -1 to 1, measured in interface-camera world
 * units from the touch-down point; releasing sets turnToZero.
 */
using UnityEngine;

public class SwipeController : Multitouchable {
	private float xStartPos;
	private float maxDistance;
	[System.NonSerialized]
	public bool enable = true;

	private void Start(){
		// A full turn needs a drag of one fifth of the collider's world width.
		maxDistance = GetComponent<BoxCollider>().bounds.size.x / 5;
	}

	public override void OnTouchDown(Vector3 touchPos){
		xStartPos = MultiTouchManager.instance.interfaceCamera.ScreenToWorldPoint(touchPos).x;
	}

	public override void OnTouchUp(){
		GameController.instance.playerObj.turnToZero = true;
	}

	public override void OnTouchDrag(Vector3 touchPos){
		if(!enable) return;

		Vector3 enterPoint = MultiTouchManager.instance.interfaceCamera.ScreenToWorldPoint(touchPos);
		float value = 0;

		// Overshooting drags the start point along, e.g. maxDistance 1, start 0, finger at 1.5
		// gives value 1 and start 0.5, so reversing responds at once.
		if(Global.tempTurn){
			value = (enterPoint.x - xStartPos) / maxDistance;
			if(value < -1){
				xStartPos += (value + 1) * maxDistance;
				value = -1;
			}
			else if(value > 1){
				xStartPos += (value - 1) * maxDistance;
				value = 1;
			}
		}
		else {
			value = Mathf.Abs(enterPoint.x - xStartPos) / maxDistance;
			if(value > 1) value = 1;
			if(enterPoint.x < xStartPos) value *= -1;
		}

		GameController.instance.playerObj.turnValue = value;
	}
}
