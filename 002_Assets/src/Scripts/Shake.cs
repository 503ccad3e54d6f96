/*
 * StartShake stores the rest position and arms a timer of duration. Each frame then jitters the
 * object within a sphere of radius amount until time runs out, restores the position and removes
 * the component.
 */
using UnityEngine;

public class Shake : MonoBehaviour
{
    public float duration = 0.5f;

    private float amount;
    private float time;
    private Vector3 startPosition;

    public void StartShake(float amount)
    {
        this.amount = amount;
        time = duration;
        startPosition = transform.localPosition;
    }

    void Update()
    {
        time -= Time.deltaTime;
        if (time <= 0f)
        {
            transform.localPosition = startPosition;
            Destroy(this);
            return;
        }
        transform.localPosition = startPosition + Random.insideUnitSphere * amount;
    }
}
