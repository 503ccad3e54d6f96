/*
 * Each time totalTime seconds of frame time build up, flips the active state of every object in
 * gameObjects, so they blink together.
 */
using UnityEngine;


public class BlinkController : MonoBehaviour
{
    public float totalTime;
    public GameObject[] gameObjects;
    private float time;

    void Update()
    {
        time += Time.deltaTime;
        if (time >= totalTime)
        {
            for (int i = 0; i < gameObjects.Length; i++)
            {
                gameObjects[i].SetActive(!gameObjects[i].activeSelf);
            }
            // Subtracting the period keeps any overshoot for the next cycle, so there is at most
            // one flip per frame.
            time -= totalTime;
        }
    }
}
