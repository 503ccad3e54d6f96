/*
 * Plays a timed sequence. All entries are hidden at Start, and one SwitchCamera call is scheduled
 * per entry at that entry's time.
 */
using UnityEngine;

public class GameObjectController : MonoBehaviour
{
    public GameObjectWithTime[] GameObjectWithTime;
    private int index;

    private void Start()
    {
        for (int i = 0; i < this.GameObjectWithTime.Length; i++)
        {
            this.GameObjectWithTime[i].gameObject.SetActive(false);
        }
        for (int j = 0; j < this.GameObjectWithTime.Length; j++)
        {
            Invoke("SwitchCamera", this.GameObjectWithTime[j].time);
        }
    }

    /// <summary>
    /// Each call hides the previous entry and shows the next by array position, not by which timer
    /// fired, so times must rise with index.
    /// </summary>
    private void SwitchCamera()
    {
        if (this.index > 0)
        {
            this.GameObjectWithTime[this.index - 1].gameObject.SetActive(false);
        }
        this.GameObjectWithTime[this.index].gameObject.SetActive(true);
        this.index++;
    }
}
