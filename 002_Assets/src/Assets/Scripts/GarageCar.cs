/*
 * Replaces the car model's four wheel objects with wheel prefabs chosen by tire index. Each new
 * wheel keeps the old one's parent, local placement and visible width. The slots are handled in a
 * fixed order: left, right, back-left, back-right. For each slot the code reads the old wheel's
 * transform and renderer bounds, destroys it, and instantiates the matching prefab. It then copies
 * the local transform across and rescales y and z from the width ratio.
 */
using UnityEngine;

public class GarageCar : MonoBehaviour {

	public Renderer renderer;
	/// <summary>
	/// Must hold at least four entries, each with a Renderer; slots 0 to 3 load the prefabs with
	/// suffixes _L, _R, _BL and _BR.
	/// </summary>
	public GameObject[] tears;
	public bool special;

	/// <summary>
	/// tireIndex is zero-based: an index of 2 loads "Garage/Wheel_3_L", "Garage/Wheel_3_R" and so
	/// on.
	/// </summary>
	public void ChangeTear(int tireIndex){
		// Destroy takes effect at the end of the frame, so t can still be read after the call
		// below.
		Transform t=tears [0].transform;
		int layer = tears [0].layer;
		Vector3 oldScale = tears [0].GetComponent<Renderer>().bounds.size;
		Destroy (tears [0]);
		string wheelPath = "Garage/Wheel_";
		wheelPath += (tireIndex + 1).ToString ();
		wheelPath += "_L";
		tears[0] = Instantiate (Resources.Load<GameObject> (wheelPath));
		tears [0].transform.parent = t.parent;
		tears[0].transform.localPosition = t.localPosition;
		tears[0].transform.localEulerAngles = t.localEulerAngles;
		tears[0].transform.localScale = t.localScale;
		tears [0].layer = layer;
				Vector3 tempScale = tears[0].transform.localScale;
		// The ratio of the old x width to the new one; an old width of 0.5 and a new width of 0.4
		// give 1.25. Only y and z are scaled by it, and x keeps the copied value.
		float actualScale = oldScale.x / tears [0].GetComponent<Renderer>().bounds.size.x;
		tempScale.z *= actualScale;
		tempScale.y *= actualScale;
		tears[0].transform.localScale = tempScale;


		t = tears [1].transform;
		oldScale = tears [1].GetComponent<Renderer>().bounds.size;
		Destroy (tears [1]);
		wheelPath = "Garage/Wheel_";
		wheelPath += (tireIndex + 1).ToString ();
		wheelPath += "_R";
		tears[1] = Instantiate (Resources.Load<GameObject> (wheelPath));
		tears [1].transform.parent =t.parent;
		tears[1].transform.localPosition = t.localPosition;
		tears[1].transform.localEulerAngles = t.localEulerAngles;
		tears[1].transform.localScale = t.localScale;
		// This is the layer read from the first wheel; all four wheels receive it.
		tears [1].layer = layer;
		tempScale=tears[1].transform.localScale;
		 actualScale = oldScale.x / tears [1].GetComponent<Renderer>().bounds.size.x;
		tempScale.z *= actualScale;
		tempScale.y *= actualScale;
		tears[1].transform.localScale = tempScale;

		t = tears [2].transform;
		oldScale = tears [2].GetComponent<Renderer>().bounds.size;
		Destroy (tears [2]);
		wheelPath = "Garage/Wheel_";
		wheelPath += (tireIndex + 1).ToString ();
		wheelPath += "_BL";
		tears[2] = Instantiate (Resources.Load<GameObject> (wheelPath));
		tears [2].transform.parent =t.parent;
		tears[2].transform.localPosition = t.localPosition;
		tears[2].transform.localEulerAngles = t.localEulerAngles;
		tears[2].transform.localScale = t.localScale;
		tears [2].layer = layer;
		tempScale=tears[2].transform.localScale;
		actualScale = oldScale.x / tears [2].GetComponent<Renderer>().bounds.size.x;
		tempScale.z *= actualScale;
		tempScale.y *= actualScale;
		tears[2].transform.localScale = tempScale;


		t = tears [3].transform;
		oldScale = tears [3].GetComponent<Renderer>().bounds.size;
		Destroy (tears [3]);
		wheelPath = "Garage/Wheel_";
		wheelPath += (tireIndex + 1).ToString ();
		wheelPath += "_BR";
		tears[3] = Instantiate (Resources.Load<GameObject> (wheelPath));
		tears [3].transform.parent =t.parent;
		tears[3].transform.localPosition = t.localPosition;
		tears[3].transform.localEulerAngles = t.localEulerAngles;
		tears[3].transform.localScale = t.localScale;
		tears [3].layer = layer;
		tempScale=tears[3].transform.localScale;
		actualScale = oldScale.x / tears [3].GetComponent<Renderer>().bounds.size.x;
		tempScale.z *= actualScale;
		tempScale.y *= actualScale;
		tears[3].transform.localScale = tempScale;

	}
}
