/*
 * Highlights one tab by moving the selector onto its text and swapping colours between the
 * previous and new tab.
 */
using UnityEngine;

public class Tabs : MonoBehaviour {
	[SerializeField]
	private Color _ActiveTabColor;
	[SerializeField]
	private Color _InactiveTabColor;
	[SerializeField]
	private TextMesh[] _TabTexts;
	[SerializeField]
	private GameObject _Selector;

	/// <summary>
	/// Starts at 0, so Activate(0) does nothing until another tab has been chosen.
	/// </summary>
	private int _LastActive;

	public void Activate(int index){
		if(index == _LastActive) return;
		_Selector.transform.position = _TabTexts[index].gameObject.transform.position;
		_TabTexts[_LastActive].color = _InactiveTabColor;
		_TabTexts[index].color = _ActiveTabColor;
		_LastActive = index;
	}
}
