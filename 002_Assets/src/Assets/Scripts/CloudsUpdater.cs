using UnityEngine;

public class CloudsUpdater : MonoBehaviour {

	public CloudMovement[] clouds;

	// Update is called once per frame
	void Update () {
	  
		for(int i=0; i<clouds.Length; i++)
			clouds[i].UpdateExternal();
	}
}
