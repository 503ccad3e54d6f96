/*
 * Holds an inspector-assigned array of objects and has no behaviour of its own.
 */
using UnityEngine;

public class QuickSelect : MonoBehaviour
{
    public GameObject[] sel;
}
