/*
 * Press-and-release button: it shrinks to 90% on touch down, plays the button sound, restores its
 * scale on touch up, then calls methodName on control by name.
 */
using UnityEngine;

public class GameButton : Multitouchable
{
    public MonoBehaviour control;
    public string methodName;
    private Vector3 originalScale;

    private void Awake()
    {
        this.originalScale = gameObject.transform.localScale;
    }

    public override void OnTouchDown(Vector3 touchPosition)
    {
        SoundManager.instance.PlayButtonSound();
        // "ignoretimescale" runs the scale tween on real time, so it still animates when
        // Time.timeScale is changed.
        iTween.ScaleTo(gameObject, iTween.Hash(new object[]
        {
            "scale",
            this.originalScale * 0.9f,
            "time",
            0.2f,
            "ignoretimescale",
            true
        }));
    }

    public override void OnTouchUp()
    {
        iTween.ScaleTo(gameObject, iTween.Hash(new object[]
        {
            "scale",
            this.originalScale,
            "time",
            0.2f,
            "ignoretimescale",
            true
        }));
        // MonoBehaviour.Invoke looks the method up by name, so methodName must exactly match a
        // parameterless method on control.
        this.control.Invoke(this.methodName, 0f);
    }
}
