using System;
using UnityEngine;

[ExecuteInEditMode]
public class DisplayIndicators : MonoBehaviour
{
    [SerializeField]
    private TextMesh _Speed;
    [SerializeField]
    private TextMesh _Distance;
    [SerializeField]
    private TextMesh _Gear;
    [SerializeField]
    private GameObject _FirstDot;
    [SerializeField]
    private GameObject _LastDot;
    [SerializeField]
    private int _Count;
    [SerializeField]
    private Transform _Container;
    [SerializeField]
    private SpriteRenderer[] _SpeedIndicator;

    private void LateUpdate()
    {
        if (GameController.instance == null)
        {
            return;
        }
        this._Speed.text = GameController.instance.playerObj.currentSpeed.ToString("000");
        this._Distance.text = GameController.instance.distanceTravelled.ToString("00 000");
        this._Gear.text = GameController.instance.playerObj.GetCurrentGear().ToString("0");
        this.SetSpeed(GameController.instance.playerObj.SpeedRatio);
    }

    private void SetSpeed(float ratio)
    {
        int num = Mathf.RoundToInt(ratio * (float)this._Count);
        for (int i = 0; i < this._SpeedIndicator.Length; i++)
        {
            this._SpeedIndicator[i].enabled = i <= num;
        }
    }

    [ContextMenu("Create Dots")]
    private void CreateDots()
    {
        float num = this._FirstDot.transform.localPosition.x - this._LastDot.transform.localPosition.x;
        float num2 = num / (float)this._Count;
        float num3 = 2f * this._FirstDot.transform.localEulerAngles.z / (float)this._Count;
        Transform transform = this._FirstDot.transform;
        for (int i = 0; i < this._Count; i++)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._FirstDot);
            gameObject.transform.SetParent(this._Container);
            Vector3 localPosition = transform.localPosition;
            localPosition -= transform.right * num2;
            gameObject.transform.localPosition = localPosition;
            Vector3 localEulerAngles = transform.localEulerAngles;
            localEulerAngles.z -= num3;
            gameObject.transform.localEulerAngles = localEulerAngles;
            transform = gameObject.transform;
        }
    }

    [ContextMenu("Fill Array")]
    private void FillArray()
    {
        this._SpeedIndicator = new SpriteRenderer[this._Count + 2];
        int num = 0;
        foreach (Transform item in this._Container)
        {
            this._SpeedIndicator[num] = item.GetComponent<SpriteRenderer>();
            num++;
        }
    }
}
