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
			avatarButtons[i].avatar.sprite = avatarSprites[i];
			avatarButtons[i].popup = this;
			SelectChoosen();
		}
	}

	public void Choosen(int id)
	{
		Global.PlayerAvatarID = id;
		SelectChoosen();
	}

	public void SaveChoosen()
	{
		gameObject.SetActive(false);
	}

	private void SelectChoosen()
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
