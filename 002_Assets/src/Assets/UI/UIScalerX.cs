/*
 * Once on Awake, multiplies local x scale by UIRange over designLimit, then removes itself; e.g. a
 * range of 2.0 widens about 12.5%.
 */
using UnityEngine;

public class UIScalerX : MonoBehaviour{
	public Camera cam;
	public float designLimit = 1.7777f;

	void Awake(){
		AdjustPosition();
	}

	public void AdjustPosition(){
		Vector3 scale = transform.localScale;
		if(cam == null){
			cam = UnityEngine.Camera.main;
		}
		scale.x = transform.localScale.x * (UIRange / designLimit);
		transform.localScale = scale;
		Destroy(this);
	}

	public static float UIRange{get{ return Device.UIRange; }}
}
