/*
 * Flashes a white overlay: Show turns on the hidden renderer, fades its material alpha to zero,
 * then hides it again.
 */
using UnityEngine;
using System.Collections;

public class WhiteScreen : MonoBehaviour {
	private Renderer _Renderer;

	void Awake(){
		_Renderer = GetComponent<Renderer>();
		_Renderer.enabled = false;
	}

	public void Show(float time = .5f, float delay = .1f){
		_Renderer.enabled = true;
		StartCoroutine(Fade(time, delay));
	}

	private IEnumerator Fade(float duration, float delay){
		float timeLeft = duration + delay;
		Color newColor = _Renderer.material.color;
		_Renderer.enabled = true;
		while(timeLeft > 0){
			// Alpha is above 1 during the delay, then falls steadily from 1 to 0 over the
			// duration.
			newColor.a = timeLeft / duration;
			_Renderer.material.color = newColor;
			yield return null;
			timeLeft -= Time.deltaTime;
		}
		_Renderer.enabled = false;
	}
}
