/*
 * While held, moves the player's turn value toward -1 (left) or 1 (right) by _Mod per second and
 * clamps it. Releasing asks the player to turn back to zero.
 */
using UnityEngine;

public class TurnButton : Multitouchable{
	public enum TurnSide{left, right};
	public TurnSide turnSide;
	private float value;
	[System.NonSerialized]
	public bool buttonPressed;

	[SerializeField]
	[Range(.01f, 10)]
	private float _Mod = 1.3f;

	public override void OnTouchDown(Vector3 touchPos){
		buttonPressed = true;
	}

	public override void OnTouchUp(){
		buttonPressed = false;
		GameController.instance.playerObj.turnToZero = true;
	}

	void Update(){
		if(buttonPressed){
			value = GameController.instance.playerObj.turnValue;
			// For example, with the default _Mod of 1.3 a turn goes from 0 to full in about 0.77
			// s.
			value += ((turnSide == TurnSide.left ? -1 : 1) * Time.deltaTime * _Mod);
			GameController.instance.playerObj.turnValue = Mathf.Clamp(value, -1, 1);
		}
	}
}
