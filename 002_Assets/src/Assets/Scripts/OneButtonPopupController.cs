using UnityEngine;

public class OneButtonPopupController : MonoBehaviour {

	//this script is used to set up different message text & button text when this script was used in different input flow context.

	public TextMesh text;
	public TextMesh button;
}
