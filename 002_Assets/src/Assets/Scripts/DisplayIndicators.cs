/*
 * Drives the driving HUD and also builds it in the editor. Every LateUpdate it reads the player's
 * speed, distance and gear from GameController and lights the row of speed dots in proportion to
 * the speed ratio. Two context-menu helpers build that row: CreateDots clones the first dot along
 * an arc, and FillArray gathers the container's children into _SpeedIndicator, which SetSpeed then
 * uses.
 */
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
        // Because of ExecuteInEditMode this also runs in the editor, where no GameController
        // usually exists, so the update is skipped.
        if (GameController.instance == null)
        {
            return;
        }
        this._Speed.text = GameController.instance.playerObj.currentSpeed.ToString("000");
        // In "00 000" the space is a literal character, so 1234 is shown as "01 234".
        this._Distance.text = GameController.instance.distanceTravelled.ToString("00 000");
        this._Gear.text = GameController.instance.playerObj.GetCurrentGear().ToString("0");
        this.SetSpeed(GameController.instance.playerObj.SpeedRatio);
    }

    private void SetSpeed(float ratio)
    {
        // Every dot with an index up to and including the rounded count is lit: with _Count 20 and
        // ratio 0.5, dots 0–10 show, and dot 0 stays lit even at ratio 0.
        int lastLit = Mathf.RoundToInt(ratio * this._Count);
        for (int i = 0; i < this._SpeedIndicator.Length; i++)
        {
            this._SpeedIndicator[i].enabled = i <= lastLit;
        }
    }

    [ContextMenu("Create Dots")]
    private void CreateDots()
    {
        // Each clone is stepped from the previous one along that dot's negative right vector and
        // turned angleStep further, so the row curves. With a first dot at 30° and _Count 10, each
        // step removes 6°, a total of 60° across the row.
        float span = this._FirstDot.transform.localPosition.x - this._LastDot.transform.localPosition.x;
        float step = span / this._Count;
        float angleStep = 2f * this._FirstDot.transform.localEulerAngles.z / this._Count;
        Transform previous = this._FirstDot.transform;
        for (int i = 0; i < this._Count; i++)
        {
            GameObject dot = UnityEngine.Object.Instantiate<GameObject>(this._FirstDot);
            dot.transform.SetParent(this._Container);
            Vector3 localPosition = previous.localPosition;
            localPosition -= previous.right * step;
            dot.transform.localPosition = localPosition;
            Vector3 localEulerAngles = previous.localEulerAngles;
            localEulerAngles.z -= angleStep;
            dot.transform.localEulerAngles = localEulerAngles;
            previous = dot.transform;
        }
    }

    [ContextMenu("Fill Array")]
    private void FillArray()
    {
        // Sized _Count + 2 and filled in hierarchy order from _Container. More children than that
        // throws an index error; fewer leaves trailing entries null.
        this._SpeedIndicator = new SpriteRenderer[this._Count + 2];
        int index = 0;
        foreach (Transform item in this._Container)
        {
            this._SpeedIndicator[index] = item.GetComponent<SpriteRenderer>();
            index++;
        }
    }
}
