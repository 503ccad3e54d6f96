/*
 * Turns the wheel object about local z, lowering its angle by 200 degrees per second.
 */
using UnityEngine;

	public class MoveThatWheel : MonoBehaviour
	{
		public GameObject wheelObject;
		float speed=200;
		void Update()
		{
			Vector3 rotation=wheelObject.transform.localEulerAngles;
			rotation.z-=(speed*Time.deltaTime);
			wheelObject.transform.localEulerAngles=rotation;
		}
	}
