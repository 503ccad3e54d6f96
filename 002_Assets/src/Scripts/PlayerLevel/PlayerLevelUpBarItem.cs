/*
 * Shows the menu's level badge and experience progress bar and fills them from PlayerLevelManager
 * when created.
 */
using UnityEngine;

public class PlayerLevelUpBarItem : MonoBehaviour {

	public GameObject playerLevelUpBarItem;
	public TextMesh lvlLabel;
	public PlayerLevelProgressBar playerLevelProgressBar;

	void Awake()
	{		
		Show ();
		// Reading Instance here creates the level manager if no one has used it yet.
		SetLevelValues (PlayerLevelManager.Instance.PlayerLevel, PlayerLevelManager.Instance.PlayerExpCurrentLevel, PlayerLevelManager.Instance.LevelUpExpNeeded (PlayerLevelManager.Instance.PlayerLevel));
	}

	public void Show ()
	{
		playerLevelUpBarItem.SetActive (true);
	}
	
	public void Hide ()
	{
		playerLevelUpBarItem.SetActive (false);
	}
	
	public void SetLevelValues (int playerLevel, int expCurrLvl, int expForLevelUp)
	{
		lvlLabel.text = "LV. " + playerLevel.ToString ();
		playerLevelProgressBar.SetBar (expCurrLvl, expForLevelUp);
	}
}
