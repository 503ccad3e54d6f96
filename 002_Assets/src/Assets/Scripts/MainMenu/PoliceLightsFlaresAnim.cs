/*
 * Pulses the red and blue police-light flares in opposite phase by writing a sine of level time
 * into each material's _TintColor alpha every frame.
 */
using UnityEngine;

public class PoliceLightsFlaresAnim : MonoBehaviour {

	public Renderer policeRed, policeBlue;
	[Range(0f,1f)]
	public float redAlpha = 0.5f, blueAlpha = 0.5f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The π offset on blue puts it half a cycle behind red, so one is bright while the other
		// is dim; 7 rad/s gives a period of about 0.9 s.
		redAlpha =  Mathf.Sin(2f * Mathf.PI + 7f*Time.timeSinceLevelLoad);
		blueAlpha = Mathf.Sin(1f * Mathf.PI + 7f*Time.timeSinceLevelLoad);
		
		policeRed.material.SetColor("_TintColor", new Color(1f,0f,0f,redAlpha));
		policeBlue.material.SetColor("_TintColor", new Color(0f,0f,1f,blueAlpha));
	}
}
