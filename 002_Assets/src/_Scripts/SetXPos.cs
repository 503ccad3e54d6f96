/*
 * Each frame, copies this object's x position onto the target and keeps the target's y and z.
 */
using UnityEngine;

public class SetXPos : MonoBehaviour 
{
    [SerializeField]private Transform posToChange;

	void Update () 
	{
        Vector3 posTmp = posToChange.position;
        posTmp.x = transform.position.x;
        posToChange.position = posTmp;
	}
}
