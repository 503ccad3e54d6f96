/*
 * Keeps a horizontally scrolling map's vertical position tied to its horizontal one. On enable it
 * jumps to the current stage's pin and sets the vertical position from the _verticalPosition
 * curve. Dragging stops the easing, and after release Update lerps the vertical position back to
 * the curve over about 1/_resetingSpeed seconds. ClampVerticalPos limits the vertical range
 * according to horizontal progress bands.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class MapVewController : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
	[SerializeField]
	private ScrollRect _targetScroll;
	
	[SerializeField]
	private AnimationCurve _verticalPosition;

	[SerializeField]
	private RectTransform _pinsStartPos;
	
	[SerializeField]
	private RectTransform _pinsEndPos;
	
	[SerializeField]
	private List<StageController> _pinsToIgnoreAndSetTo0;
	
	[SerializeField]
	private List<StageController> _pinsToIgnoreAndSetTo1;
	
	/// <summary>
	/// This is the lerp factor accumulated since the drag ended, and OnEndDrag resets it to 0.
	/// </summary>
	private float resetingTime;
	
	[SerializeField]
	private float _resetingSpeed = 1f; 
	
	/// <summary>
	/// Starts true, so the vertical position also eases to the curve when the component first
	/// updates.
	/// </summary>
	private bool resetingVerticalPos = true;
	
	
	public float horizontalStart
	{
		get { return _pinsStartPos.position.x; }
	}
	
	
	public float horizontalEnd
	{
		get { return _pinsEndPos.position.x; }
	}
	
	
	/// <summary>
	/// The band is picked by the current horizontal position: 0.5 falls in the third band and
	/// limits vertical to 0..0.9, while 0.95 forces at least 0.3.
	/// </summary>
	public void ClampVerticalPos(Vector2 pos)
	{
		float horizontalProgress = _targetScroll.horizontalNormalizedPosition;
		float curPos = _targetScroll.verticalNormalizedPosition;

		if(horizontalProgress < 0.2f)
		{
			_targetScroll.verticalNormalizedPosition = Mathf.Clamp(curPos, 0, 0.7f);

		}else if (horizontalProgress < 0.4f)
		{
			_targetScroll.verticalNormalizedPosition = Mathf.Clamp(curPos, 0, 0.8f);

		}else if (horizontalProgress < 0.6f)
		{
			_targetScroll.verticalNormalizedPosition = Mathf.Clamp(curPos, 0, 0.9f);
		
		}else if (horizontalProgress < 0.9f)
		{
			_targetScroll.verticalNormalizedPosition = Mathf.Clamp(curPos, 0.1f, 1);
		
		}else
		{
			_targetScroll.verticalNormalizedPosition = Mathf.Clamp(curPos, 0.3f, 1);
		}
		
	}
	
	
	public void OnBeginDrag(PointerEventData pointerData)
	{
		resetingVerticalPos = false;
	}
	
	
	public void OnEndDrag(PointerEventData pointerData)
	{
		resetingVerticalPos = true;
		resetingTime = 0;
	}
	
	
	void OnEnable()
	{
		StartCoroutine(ScrollToSelectedPin());
	}
	
	
	IEnumerator ScrollToSelectedPin()
	{
		float startPos = horizontalStart;
		foreach(StageController stage in FindObjectsOfType<StageController>())
		{
			
			// A current-stage pin in either list is placed at the map start or just before its end
			// instead of at its own x. Any other matching pin uses its world x.
			if(stage.StageID == StageController.s_currentStageID && _pinsToIgnoreAndSetTo0.Contains(stage))
			{
				startPos = horizontalStart;
				break;
			}
			if(stage.StageID == StageController.s_currentStageID && _pinsToIgnoreAndSetTo1.Contains(stage))
			{
				startPos = horizontalEnd - 1;
				break;
			}
			
			if(stage.StageID == StageController.s_currentStageID) 
			{
                startPos = stage.transform.position.x;
				break;
			}
		}
		
        // The chosen x's distance from the start, over the full span, gives the normalized scroll:
        // start 0, end 1000 and a pin at 250 give 0.25.
        float total = Mathf.Abs(horizontalEnd - horizontalStart);
        float progress = Mathf.Abs(startPos - horizontalStart);
        float targetScrollPos = progress / total;
		
		_targetScroll.horizontalNormalizedPosition = targetScrollPos;
		_targetScroll.verticalNormalizedPosition = _verticalPosition.Evaluate(_targetScroll.horizontalNormalizedPosition);
		yield return new WaitForSeconds(0.1f);
	}
	
	
	void Update()
	{
		if(resetingVerticalPos)
		{
			resetingTime += Time.deltaTime * _resetingSpeed;
			// Because resetingTime grows every frame, the lerp reaches the curve value once it
			// passes 1, and the easing then stops.
			_targetScroll.verticalNormalizedPosition = Mathf.Lerp(_targetScroll.verticalNormalizedPosition, _verticalPosition.Evaluate(_targetScroll.horizontalNormalizedPosition), resetingTime);
			
			if(resetingTime > 1)
			{
				resetingVerticalPos = false;
			}
		}
	}

}
