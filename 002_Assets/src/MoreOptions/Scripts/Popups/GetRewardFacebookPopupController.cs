/*
 * Empty component; Start and Update do nothing.
 */
using UnityEngine;

public class GetRewardFacebookPopupController : MonoBehaviour
{	
	void Start ()
	{		
	}

	void Update ()
	{		
	}
}
