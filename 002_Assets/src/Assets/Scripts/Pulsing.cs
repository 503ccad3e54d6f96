/*
 * Makes an object pulse in size along a sine wave, starting from its Awake scale. One full pulse
 * takes 2π/speed seconds, about 1.26 s at speed 5.
 */
using UnityEngine;

public class Pulsing : MonoBehaviour
{
	public float sizeMultiplier = 1.2f;
	public float speed = 5f;

	[System.NonSerialized]
	public Vector3 minSize;

	private float time;

	void Awake()
	{
		minSize = transform.localScale;
	}

	// scales between minSize and minSize * sizeMultiplier
	void Update()
	{
		time += Time.deltaTime * speed;
		transform.localScale = Vector3.Lerp(minSize, minSize * sizeMultiplier, (Mathf.Sin(time) + 1f) / 2f);
	}
}
