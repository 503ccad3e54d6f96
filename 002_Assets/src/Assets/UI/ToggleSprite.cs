/*
 * Switches a SpriteRenderer between two sprites, either flipping or setting an active flag.
 * SetActive waits to apply until Awake has cached the renderer.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SpriteRenderer))]
public class ToggleSprite : MonoBehaviour {
	[SerializeField]
	private Sprite _ActiveSprite;
	[SerializeField]
	private Sprite _InactiveSprite;

	private SpriteRenderer spriteRenderer;
	private bool _IsActive;

	void Awake(){
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}

	public void Toggle(){
		_IsActive = !_IsActive;
		spriteRenderer.sprite = _IsActive ? _ActiveSprite : _InactiveSprite;
	}

	public void SetActive(bool active){
		StartCoroutine(WaitForInstanceAndSetActive(active));
	}

	/// <summary>
	/// Checks once per frame until the renderer is set, so calls made before Awake still take
	/// effect. As a coroutine, it needs the object to be active.
	/// </summary>
	private IEnumerator WaitForInstanceAndSetActive(bool active){
		while(spriteRenderer == null){
			yield return null;
		}
		_IsActive = active;
		spriteRenderer.sprite = active ? _ActiveSprite : _InactiveSprite;
	}

	[ContextMenu("Set Renderer")]
	private void SetRenderer(){
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}
}
