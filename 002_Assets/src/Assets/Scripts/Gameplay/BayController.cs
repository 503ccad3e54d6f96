/*
 * Sets a shared static flag while a collider tagged Player is inside this trigger, and clears it
 * on exit or at Start.
 */
using UnityEngine;

public class BayController : MonoBehaviour {

    public static bool s_InBay;

    void Start()
    {
        s_InBay = false;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag.Equals("Player"))
        {
            s_InBay = true;
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.tag.Equals("Player"))
        {
            s_InBay = false;
        }
    }
}
