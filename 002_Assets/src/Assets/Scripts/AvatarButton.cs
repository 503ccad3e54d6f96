/*
 * Avatar grid button that forwards its index to its owning popup when chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarButton : MonoBehaviour {
	public Image avatar;

	public int id;

	public GameObject selection;

	public AvatarPopup popup;

	public void Choose()
	{
		if ((popup != null)) 
		{
			popup.Choose(id);
		}
	}
}
