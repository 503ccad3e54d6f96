/*
 * Each frame moves targetChild opposite to this object's movement since the previous frame,
 * cancelling it.
 */
using UnityEngine;

public class InverseChildPosition : MonoBehaviour {
	[SerializeField]
	private Transform targetChild;
	private Vector3 lastPos;

	void Start () {
		lastPos = transform.position;
	}

	void Update () {
		targetChild.position += lastPos - transform.position;
		lastPos = transform.position;
	}
}
