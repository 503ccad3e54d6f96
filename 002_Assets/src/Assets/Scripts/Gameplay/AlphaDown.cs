/*
 * Each frame, lowers the alpha of this renderer's own material by two per second and stops it at
 * zero, so the object fades out over about half a second from full opacity.
 */
using UnityEngine;

public class AlphaDown : MonoBehaviour {
    private Material material;

    void Start () {
        material = GetComponent<Renderer>().material;
    }

    void Update () {
        Color color = material.color;
        color.a -= Time.deltaTime*2f;

        if (color.a < 0)
        {
            color.a = 0;
        }

        material.color = color;
    }
}
