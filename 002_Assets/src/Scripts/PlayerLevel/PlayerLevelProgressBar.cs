/*
 * Drives an experience bar. SetBar scales the middle piece's x by the ratio of current to required
 * experience. AnimateLevelUp tweens that scale from 0 to 1 with iTween while a fire effect travels
 * from the left piece to the right. When the scale tween completes, AnimateFinished stops the
 * fire, plays the glow and animation, shows the right piece and raises barAnimationFinished.
 * ForceStop and OnDisable halt the tweens, and ForceStop also jumps straight to the finished state
 * without the glow.
 */
using System;
using UnityEngine;


public class PlayerLevelProgressBar : MonoBehaviour {

	public GameObject leftItem;
	public GameObject middleItem;
	public GameObject rightItem;
	public Animation anim;
	public ParticleSystem glow;
	public ParticleSystem fire;

	public event System.Action barAnimationFinished;
	
	public void SetBar (int expCurrLvl, int expForLevelUp)
	{
		// Example: 30 of 120 gives a scale of 0.25; the ratio is not clamped, so above 1 the bar
		// grows past full and the right piece is shown.
		float barFillPercentage = (float)expCurrLvl / (float)expForLevelUp;
		middleItem.transform.localScale = new Vector3(barFillPercentage, middleItem.transform.localScale.y, middleItem.transform.localScale.z);
		
		if (barFillPercentage <= 1)
		{
			rightItem.SetActive(false);
		}
		else
		{
			rightItem.SetActive(true);
		}
		
	}

	public void AnimateLevelUp()
	{
		
		float time = 1.3f;

		rightItem.SetActive(false);
		fire.gameObject.SetActive(true);

		fire.gameObject.transform.localPosition = leftItem.transform.localPosition;
		fire.Play();
		iTween.MoveTo(fire.gameObject, iTween.Hash("position", rightItem.transform.localPosition, "time", time, "islocal", true, "easeType", iTween.EaseType.linear));



		middleItem.transform.localScale = new Vector3(0,middleItem.transform.localScale.y, middleItem.transform.localScale.z);

		Vector3 scaleTo = new Vector3(1, middleItem.transform.localScale.y, middleItem.transform.localScale.z);
		// iTween sends the AnimateFinished message to this gameObject once the scale tween ends.
		iTween.ScaleTo(middleItem, iTween.Hash("scale", scaleTo, "easeType", iTween.EaseType.linear, "time", time, "oncomplete", "AnimateFinished", "oncompletetarget", gameObject));
	}

	void AnimateFinished()
	{
		AnimateFinished(false);
	}

	void AnimateFinished(bool isForced = false)
	{
		fire.Stop();
		fire.gameObject.SetActive(false);

		if (isForced == false)
		{
			anim.Play();
			glow.Play();
		}

		rightItem.SetActive(true);

		if (barAnimationFinished != null)
		{
			barAnimationFinished();
		}
	}

	void StopAnimations()
	{
		iTween.Stop(middleItem);
		
		if (fire)
		{
			iTween.Stop(fire.gameObject);
		}
	}

	void OnDisable()
	{
		StopAnimations ();
	}
	
	public void ForceStop()
	{
		// The full scale is captured before stopping so the bar ends filled whatever point the
		// tween had reached.
		Vector3 fullScale = new Vector3(1, middleItem.transform.localScale.y, middleItem.transform.localScale.z);
		StopAnimations();
		
		middleItem.transform.localScale = fullScale;
		fire.gameObject.transform.localPosition = rightItem.transform.localPosition;
		// Passing true skips the clip and glow but still raises barAnimationFinished.
		AnimateFinished(true);
	}
}
