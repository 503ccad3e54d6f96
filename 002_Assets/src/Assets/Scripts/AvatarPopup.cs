/*
 * Avatar picker. Init numbers each button and gives it its sprite and a link back to the popup.
 * Choose stores the pick in Global.PlayerAvatarID, and SelectChosen shows the selection marker
 * only on the matching button.
 */
using UnityEngine;

public class AvatarPopup : MonoBehaviour {

	public AvatarButton[] avatarButtons;

	public Sprite[] avatarSprites;

	void Start()
	{
		Init();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	private void Init()
	{
		for (int i = 0; i < avatarButtons.Length; ++i) 
		{
			avatarButtons[i].id = i;
			// Needs at least as many sprites as buttons.
			avatarButtons[i].avatar.sprite = avatarSprites[i];
			avatarButtons[i].popup = this;
			SelectChosen();
		}
	}

	public void Choose(int id)
	{
		Global.PlayerAvatarID = id;
		SelectChosen();
	}

	public void SaveChoosen()
	{
		gameObject.SetActive(false);
	}

	private void SelectChosen()
	{
		for (int i = 0; i < avatarButtons.Length; ++i) 
		{
			if (Global.PlayerAvatarID == i) 
			{
				avatarButtons[i].selection.SetActive(true);
			}
			else
			{
				avatarButtons[i].selection.SetActive(false);
			}
		}
	}
}
