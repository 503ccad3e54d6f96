/*
 * Shows or hides every child sprite of this object according to its 2D distance from the player,
 * so far-off clouds stop drawing. The sprite list is gathered once in Awake.
 */
using UnityEngine;

public class CloudDisabler : MonoBehaviour
{
	[SerializeField]
	private Transform player;

	[SerializeField]
	private float distanceComparer;
	public SpriteRenderer[] children;

	bool cloudEnabled = true;

	private void Awake()
	{
		children = GetComponentsInChildren<SpriteRenderer> ();
	}

	private void Update()
	{
		Vector2 playerPos = new Vector2 (player.position.x, player.position.y);
		Vector2 pos = new Vector2 (transform.position.x, transform.position.y);


		// The renderers are switched only when the near/far state flips, which cloudEnabled
		// tracks, so they are not reset every frame.
		if (Vector2.Distance (playerPos, pos) > distanceComparer) {
			if(cloudEnabled){
				cloudEnabled =false;
				for(int i=0; i<children.Length; i++)
					children[i].enabled = false;
			}
		}
		else{
			if(!cloudEnabled){
				cloudEnabled = true;
				for(int i=0; i<children.Length; i++)
					children[i].enabled = true;
			}
		}
	}
}
