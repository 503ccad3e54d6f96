/*
 * Switches the object's SpriteRenderer between a red and a green sprite, assigning only when the
 * sprite differs.
 */
using UnityEngine;

public class SpritesTimer : MonoBehaviour {

	[SerializeField]Sprite red;
	[SerializeField]Sprite green;

	public void ChangeToRed(){
		if(GetComponent<SpriteRenderer>().sprite != red){
			GetComponent<SpriteRenderer>().sprite = red;	
		}
	}
	public void ChangeToGreen(){
		if (GetComponent<SpriteRenderer>().sprite != green) {
			GetComponent<SpriteRenderer>().sprite = green;
		}
		
	}
}
