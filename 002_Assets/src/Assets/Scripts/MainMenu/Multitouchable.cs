using UnityEngine;

public class Multitouchable : MonoBehaviour
{
	public bool canMoveOutside = false;	// should the element content that is touched if touch moves outside elemnet

	public virtual void OnTouchDown(Vector3 touchPos)
	{
	}

	public virtual void OnTouchDrag(Vector3 touchPos)
	{

	}
	
	public virtual void OnTouchUp()
	{
	}
}
