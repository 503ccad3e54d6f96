/*
 * Blinks this object's renderer every half second, then destroys the object once more than four
 * seconds have passed.
 */
using UnityEngine;
public class TutorialText : MonoBehaviour
{
	private float time;
	private float totalTime;

	private void Start()
	{
	}

	private void Update()
	{
		time += Time.deltaTime;
		totalTime += Time.deltaTime;
		if (time >= 0.5f)
		{
			GetComponent<Renderer>().enabled = !GetComponent<Renderer>().enabled;
			time = 0f;
		}
		if (totalTime > 4f)
		{
			Destroy(gameObject);
		}
	}
}
