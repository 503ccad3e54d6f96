/*
 * Fills the bar by scaling its x to progress, clamped to 0..1.
 */
using UnityEngine;

public class ProgressBarController : MonoBehaviour
{
    public GameObject bar;

    public void SetProgress(float progress)
    {
        bar.transform.localScale = new Vector3(Mathf.Clamp01(progress), bar.transform.localScale.y, bar.transform.localScale.z);
    }
}
