/*
 * Plays a timed crossfade sequence. Start fades every entry out over one second and schedules one
 * SwitchCamera per entry at that entry's time.
 */
using UnityEngine;

public class GameObjectFadeController : MonoBehaviour
{
    public GameObjectWithTime[] GameObjectWithTime;
    private int index;

    private void Start()
    {
        for (int i = 0; i < this.GameObjectWithTime.Length; i++)
        {
            iTween.FadeTo(this.GameObjectWithTime[i].gameObject, iTween.Hash(new object[]
            {
                "alpha",
                0f,
                "time",
                1f
            }));
        }
        for (int j = 0; j < this.GameObjectWithTime.Length; j++)
        {
            Invoke("SwitchCamera", this.GameObjectWithTime[j].time);
        }
    }

    private void SwitchCamera()
    {
        // Each call fades the previous entry out while fading the next in, both over one second.
        // Entries advance by array position, so times must rise with index and should be at least
        // a second apart for fades to finish.
        if (this.index > 0)
        {
            iTween.FadeTo(this.GameObjectWithTime[this.index - 1].gameObject, iTween.Hash(new object[]
            {
                "alpha",
                0f,
                "time",
                1f
            }));
        }
        iTween.FadeTo(this.GameObjectWithTime[this.index].gameObject, iTween.Hash(new object[]
        {
            "alpha",
            1f,
            "time",
            1f
        }));
        this.index++;
    }
}
