/*
 * A Button whose Lock(true) shows lockObjects and hides unlockObjects, and whose Lock(false) does
 * the reverse.
 */
using UnityEngine;

public class UpgradeButton : Button{
	public TextMesh priceText;
	public TextMesh levelText;

	public GameObject[] lockObjects;
	public GameObject[] unlockObjects;

	public void Lock(bool value){
		for(int i = 0; i < lockObjects.Length; i++){
			lockObjects[i].SetActive(value);
		}
		for(int i = 0; i < unlockObjects.Length; i++){
			unlockObjects[i].SetActive(!value);
		}
	}
}
