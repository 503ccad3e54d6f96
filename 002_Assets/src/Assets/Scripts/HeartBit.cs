/*
 * Pulses this object with an iTween punch scale, first after _Delay and then every _Interval
 * seconds, while enabled.
 */
using UnityEngine;

public class HeartBit : MonoBehaviour
{
    [SerializeField]
    private Vector3 _ScaleMod = new Vector3(0.1f, 0.1f, 0f);
    [SerializeField]
    private float _Delay = 1f;
    [SerializeField]
    private float _Time = 1f;
    [SerializeField]
    private float _Interval = 5f;

    private void OnEnable()
    {
        InvokeRepeating("Beat", this._Delay, this._Interval);
    }

    private void Beat()
    {
        iTween.PunchScale(gameObject, this._ScaleMod, this._Time);
    }

    private void OnDisable()
    {
        // Cancelling on disable keeps re-enabling from stacking a second repeat.
        CancelInvoke("Beat");
    }
}
