/*
 * Stretches this object along x to span the gap between two objects and centres it there, once at
 * start and each frame while onUpdate is set.
 */
using UnityEngine;

public class DailySummaryRewardBlendScaler : MonoBehaviour
{
    public GameObject left;
    public GameObject right;
    public bool onUpdate;

    private void Start()
    {
        ScaleObject();
    }

    private void Update()
    {
        if (onUpdate)
        {
            ScaleObject();
        }
    }

    private void ScaleObject()
    {
        Vector3 position = transform.position;
        position.x = left.transform.position.x + (right.transform.position.x - left.transform.position.x) / 2f;
        Vector3 scl = transform.localScale;
        // Left at 1 and right at 5 gives centre 3 and width 4.
        scl.x = right.transform.position.x - left.transform.position.x;
        transform.position = position;
        transform.localScale = scl;
    }
}
