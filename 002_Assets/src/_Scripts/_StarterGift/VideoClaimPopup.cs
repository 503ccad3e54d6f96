using UnityEngine;

public class VideoClaimPopup : MonoBehaviour {

	public void Claim() {
		gameObject.SetActive(false);
		if (MenuController.instance != null) {
			MenuController.instance.UpdateMoney();
		}
	}
}
