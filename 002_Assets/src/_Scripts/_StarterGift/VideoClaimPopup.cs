/*
 * Claiming hides the popup and refreshes the menu's money display.
 */
using UnityEngine;

public class VideoClaimPopup : MonoBehaviour {

	public void Claim() {
		gameObject.SetActive(false);
		MenuController.instance.UpdateMoney();
	}
}
