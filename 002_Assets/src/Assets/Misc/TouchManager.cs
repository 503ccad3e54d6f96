/*
 * Routes a single-finger touch to Touchable components on this camera's own layer. Awake stores a
 * global instance and the world points of the screen corners and centre, and Update raycasts only
 * when a touch begins. The touched object then gets drag updates every frame until every finger
 * lifts.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour{
	public static TouchManager instance;

	[System.NonSerialized]
	public Camera interfaceCamera;
	private Touchable buttonPressed;

	[System.NonSerialized]
	public Vector3 leftTop;
	[System.NonSerialized]
	public Vector3 rightBottom;
	[System.NonSerialized]
	public Vector3 center;

	void Awake(){
		instance = this;
		interfaceCamera = GetComponent<Camera>();
		leftTop = interfaceCamera.ScreenToWorldPoint(Vector3.zero);
		rightBottom = interfaceCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		center = new Vector3((rightBottom.x + leftTop.x) / 2, (rightBottom.y + leftTop.y) / 2, 0);
	}

	void Update(){
		if(Input.touchCount == 1){
			if(buttonPressed == null){
				Ray ray = interfaceCamera.ScreenPointToRay(Input.touches[0].position);
				RaycastHit hit;
				// Only colliders on this camera's layer within 1000 units are hit, and the first
				// object touched keeps getting drags even if the finger moves off it.
				if(Physics.Raycast(ray, out hit, 1000, 1 << gameObject.layer)){
					Touchable touchedButton = hit.collider.gameObject.GetComponent<Touchable>();
					if(touchedButton != null){
						touchedButton.OnTouchDown(Input.touches[0].position);
						buttonPressed = touchedButton;
					}
				}
			}else{
				buttonPressed.OnTouchDrag(Input.touches[0].position);
			}
		}
		else if(Input.touchCount == 0 && buttonPressed != null){
			buttonPressed.OnTouchUp();
			buttonPressed = null;
		}
	}
}
