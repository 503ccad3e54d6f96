using UnityEngine;

public class XPosChanger : MonoBehaviour
{
    public Transform xTarget;
    public float speed = 10f;

    private float offset;

    void Start()
    {
        offset = transform.position.x - xTarget.position.x;
    }

    // keeps the object's x with the target's x, whatever its parent does
    void LateUpdate()
    {
        Vector3 position = transform.position;
        position.x = Mathf.Lerp(position.x, xTarget.position.x + offset, speed * Time.deltaTime);
        transform.position = position;
    }
}
