/*
 * Declares an empty component listed under Utilities in the Add Component menu.
 */
using UnityEngine;

[AddComponentMenu("Utilities/HUDFPS")]
public class HUDFPS : MonoBehaviour{
}
