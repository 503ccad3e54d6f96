/*
 * On release, a mostly horizontal drag longer than 5% of screen width changes leaderboard:
 * leftward goes next, rightward goes previous.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class SwipeTabSwitch : MonoBehaviour {
	private Vector3 _StartPos;

	private void OnMouseDown(){
		_StartPos = Input.mousePosition;
	}

	private void OnMouseUp(){
		Vector2 moveVector = Input.mousePosition - _StartPos;
		bool isHorizontalMove = Mathf.Abs(moveVector.x) > Mathf.Abs(moveVector.y) && Vector2.Distance(Input.mousePosition, _StartPos) > Screen.width * .05f;
		if(!isHorizontalMove) return;
		if(moveVector.x < 0f){
			GPSManager.instance.NextLeaderboard();
		}else{
			GPSManager.instance.PreviousLeaderboard();
		}
	}
}
