/*
 * Slides a UI panel in or out by moving its RectTransform pivot between a shown and a hidden
 * value. Awake snaps the panel to its starting state. Slide stops any running tween, then either
 * sets the pivot at once or starts an iTween value tween whose updates call MovePivot. MovePivot
 * writes each step through the _pivot setter.
 */
using UnityEngine;

public class SlidingPanelByPivot : MonoBehaviour {
	[SerializeField] float _animationTime = 1;
	[SerializeField] Vector2 _pivotWhenShown;
	[SerializeField] Vector2 _pivotWhenHidden;
	[SerializeField] iTween.EaseType _easeType;
	[SerializeField] bool _shownAtStart;
	RectTransform _myTransform;
	void Awake() {
		if (_shownAtStart) {
			Slide(true, true);
		} else {
			Slide(false, true);
		}
	}
	public Vector2 _pivot {
		set {
			if (!_myTransform) {
				_myTransform = GetComponent<RectTransform>();
			}
			_myTransform.pivot = value;
		}
	}

	public void Slide(bool show, bool instant=false) {
		iTween.Stop (gameObject);
		var targetPivot = show ? _pivotWhenShown : _pivotWhenHidden;
		if (instant) {
			_pivot = targetPivot;
			return;
		}
		// The start pivot is read from _myTransform, which the instant Slide call in Awake has
		// already cached through the _pivot setter.
		iTween.ValueTo (gameObject, iTween.Hash("from", _myTransform.pivot, "to", targetPivot, 
		                                        "time", _animationTime, "onupdatetarget", gameObject, 
		                                        "onupdate", "MovePivot", "easetype", _easeType));
	}

	void MovePivot(Vector2 inBetweenPos) {
		_pivot = inBetweenPos;
	}
}
