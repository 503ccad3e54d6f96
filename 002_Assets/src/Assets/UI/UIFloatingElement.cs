/*
 * Shifts the element's local x once in Awake to fit Device.UIRange against designLimit, then
 * removes this component so it never runs again.
 */
using UnityEngine;

public class UIFloatingElement : MonoBehaviour {
	public Camera cam;
	public UIFloatSide side;
	public UIFloatType type;
	public float designLimit = 1.7777f;

	public enum UIFloatSide{Left, Right};
	public enum UIFloatType{Relative, Proportional};


	void Awake () {
		AdjustPosition();
	}

	public void AdjustPosition(){
		Vector3 pos = transform.localPosition;
		if(cam == null){
			cam = UnityEngine.Camera.main;
		}
		if(type == UIFloatType.Relative){
			float sideSign = side == UIFloatSide.Left ? -1 : 1;
			float signedRange = UIRange * sideSign;
			// For example, with UIRange 2, limit 1.7777, ortho size 5 and side Right, x moves by
			// about +1.11.
			pos.x = transform.localPosition.x + (((-designLimit) *sideSign) + signedRange) * cam.orthographicSize;
		}
		else{
			// Scales x by UIRange / designLimit.
			pos.x =  transform.localPosition.x / designLimit * UIRange;
		}
		transform.localPosition = pos;
		Destroy(this);
	}

	float UIRange{get{ return Device.UIRange; }}
}
