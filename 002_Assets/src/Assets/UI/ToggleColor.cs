/*
 * Switches a sprite's tint between two colours, either flipping or setting an active flag.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ToggleColor : MonoBehaviour {
	[SerializeField]
	private Color _ActiveColor;
	[SerializeField]
	private Color _InactiveColor;

	[SerializeField]
	private SpriteRenderer spriteRenderer;
	private bool _IsActive;

	void Awake(){
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}

	public void Toggle(){
		_IsActive = !_IsActive;
		spriteRenderer.color = _IsActive ? _ActiveColor : _InactiveColor;
	}

	public void SetActive(bool active){
		_IsActive = active;
		spriteRenderer.color = active ? _ActiveColor : _InactiveColor;
	}

	/// <summary>
	/// Editor menu command that fills the serialized renderer field; Awake also assigns it at
	/// runtime.
	/// </summary>
	[ContextMenu("Set Renderer")]
	private void SetRenderer(){
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}
}
