/*
 * Each LateUpdate while isMoving, turns the car to face along the track, moves it forward by
 * currentSpeed and spins its wheels. Derived classes set speed, turn and direction.
 */
using UnityEngine;

public class CarController : MonoBehaviour {

	public float maxSpeed = 80;
	public float turnSpeed = 20;
	public Collider carCollider;
	public Transform[] wheelObjs;
	public bool wheelRotate;
	public float wheelSpeed = 360;

	[System.NonSerialized]
	public float currentSpeed;
	[System.NonSerialized]
	public float turnValue;
	[System.NonSerialized]
	public bool isMoving = true;
	[System.NonSerialized]
	public bool backward;

	// moves the car along its track by speed and turn; PlayerCarControl hides it with its own movement
	protected void LateUpdate(){
		if(!isMoving)
			return;

		// Yaw 90 faces forward and 270 backward; turnValue 0.5 with turnSpeed 20 adds 10 degrees.
		transform.rotation = Quaternion.Euler(0, turnValue * turnSpeed + (backward ? 270 : 90), 0);
		// The speed is divided by 3.6, so 72 becomes 20 units per second, scaled by the frame
		// time.
		transform.Translate(new Vector3(0, 0, Global.GetUnitySpeed(currentSpeed) * Time.deltaTime));

		for(int i=0; i<wheelObjs.Length; i++){
			// wheelRotate switches the spin axis from x to z.
			if(!wheelRotate)
				wheelObjs[i].Rotate(wheelSpeed * Time.deltaTime, 0, 0);
			else
				wheelObjs[i].Rotate(0, 0, wheelSpeed * Time.deltaTime);
		}
	}
}
