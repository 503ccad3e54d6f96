/*
 * Base touch handler with overridable down, drag and up hooks; touch-down plays the button sound.
 */
using UnityEngine;

public class Touchable : MonoBehaviour{
	public virtual void OnTouchDown(Vector2 touchPosition){
		SoundManager.instance.PlayButtonSound();
	}

	public virtual void OnTouchUp(){
	}

	public virtual void OnTouchDrag(Vector2 touchPosition){
	}
}
