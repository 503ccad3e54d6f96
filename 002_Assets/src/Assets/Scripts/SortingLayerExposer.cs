/*
 * Each time the component is enabled, in edit mode as well as play mode, copies the inspector's
 * sorting layer name and order onto the object's MeshRenderer.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SortingLayerExposer : MonoBehaviour {
    public int SortingOrder;
    public string SortingLayerName = "Default";
    void OnEnable()
    {
		gameObject.GetComponent<MeshRenderer>().sortingLayerName = SortingLayerName;
		gameObject.GetComponent<MeshRenderer>().sortingOrder = SortingOrder;
    }
}
