using UnityEngine;

public class CloudMovement : MonoBehaviour
{
	public float speed = 1f;
	public float range = 100f;

	private Vector3 startPosition;

	void Awake()
	{
		startPosition = transform.localPosition;
	}

	// called each frame by CloudsUpdater: drifts along x and starts over past range
	public void UpdateExternal()
	{
		Vector3 position = transform.localPosition;
		position.x += speed * Time.deltaTime;
		if (Mathf.Abs(position.x - startPosition.x) > range)
			position.x = startPosition.x;
		transform.localPosition = position;
	}
}
