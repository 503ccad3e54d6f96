/*
 * Slides the object back and forth along x between startPosition.x - xDelta and startPosition.x +
 * xDelta at xDelta/timeToMax units per second, keeping y and z at the start position.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour {

    public float xDelta;
    public float timeToMax;
    private Vector3 startPosition;
    private float time;
    private bool goRight = true;


    void Start () {
        startPosition = gameObject.transform.position;
    }

    void Update() {
        
        time += Time.deltaTime;
        if (goRight)
        {
            float newX = gameObject.transform.position.x + xDelta/timeToMax*Time.deltaTime;
            // Overshooting the edge snaps to it and reverses; e.g. xDelta 2 and timeToMax 1 move 2
            // units/s, so one end-to-end swing of 4 units takes 2 s.
            if (newX >= startPosition.x + xDelta)
            {
                time = 0;
                goRight = !goRight;
                gameObject.transform.position = new Vector3(startPosition.x + xDelta, startPosition.y, startPosition.z);
            }
            else
            {
                gameObject.transform.position = new Vector3(newX, startPosition.y, startPosition.z);
            }
        }
        else
        {
            float newX = gameObject.transform.position.x - xDelta / timeToMax * Time.deltaTime;
            if (newX <= startPosition.x - xDelta)
            {
                time = 0;
                goRight = !goRight;
                gameObject.transform.position = new Vector3(startPosition.x - xDelta, startPosition.y, startPosition.z);
            }
            else
            {
                gameObject.transform.position = new Vector3(newX, startPosition.y, startPosition.z);
            }
        }
    }
}
