/*
 * Shows a 0–1 value as a whole-number percentage and as a bar, whose x scale and right-end marker
 * are set by a coroutine at end of frame.
 */
using UnityEngine;
using System.Collections;

public class StatisticBar : MonoBehaviour{
	public GameObject valueBar;
	public GameObject valueRight;
	public GameObject primaryValueBar;
	public GameObject primaryRight;
	public TextMesh value;

	private Vector3 primaryValuePosition;
	private float xMin;

	void Awake(){
		primaryValuePosition = primaryValueBar.transform.localPosition;
		xMin = primaryValueBar.transform.localPosition.x;
	}

	public void SetValue(float currentValue){
		StartCoroutine(SetBar(currentValue));
		// The cast truncates, so 0.456 shows "45".
		value.text = ((int)(currentValue * 100)).ToString();
	}

	private IEnumerator SetBar(float currentValue){
		yield return new WaitForEndOfFrame();
		primaryValueBar.transform.localScale = new Vector3(2 * currentValue, primaryValueBar.transform.localScale.y, primaryValueBar.transform.localScale.z);
		// The marker moves 69 units per unit of scale from the bar's start, e.g. value 0.5 gives
		// scale 1 and x = xMin + 69.
		primaryValuePosition.x = xMin + primaryValueBar.transform.localScale.x * 69;
		primaryRight.transform.localPosition = primaryValuePosition;
	}
}
