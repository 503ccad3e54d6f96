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
		float tester = duration + delay;
		Color newColor = _Renderer.material.color;
		_Renderer.enabled = true;
		while(tester > 0){
			newColor.a = tester / duration;
			_Renderer.material.color = newColor;
			yield return null;
			tester -= Time.deltaTime;
		}
		_Renderer.enabled = false;
	}
}
