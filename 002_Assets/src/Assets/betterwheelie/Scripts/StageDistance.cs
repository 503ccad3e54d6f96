/*
 * Shows the local player's progress bar in story mode: a Transform whose x scale holds the
 * fraction of the stage done, with markers for time gates and a shaking crash label. Awake
 * registers the bar with StageController in story mode and starts it hidden; Show and Hide toggle
 * it together with the multiplayer statistics panel. While an online match is ready, FixedUpdate
 * copies the bar's x scale to StageDistanceMultiplayerLine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageDistance : MonoBehaviour
{
   [SerializeField]
    public Transform _Progress;
   [SerializeField]
    public Transform _Left;
   [SerializeField]
    public Transform _Right;
   [SerializeField]
   public GameObject _MidPoint;
    [SerializeField]
    private GameObject CrashText;

    [SerializeField] protected SpriteRenderer avatar;

    private float finishDistance;
    private void Awake()
    {
        if(Global.isStoryMode)
            StageController.RegisterDistanceController(this);
        // Inactive in every mode until Show is called.
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Subscribed only while enabled; OnDisable removes the handler so a hidden bar no longer
        // reacts to crashes.
        PlayerCarControl.CrashAction += Crash;
        if (Multiplayer.local != null && Multiplayer.local.getAvatar() != null)
            avatar.sprite = Multiplayer.local.getAvatar();
    }

    private void OnDisable()
    {
        PlayerCarControl.CrashAction -= Crash;
    }

    private void FixedUpdate()
    {
        if (Multiplayer.online != null && Multiplayer.online.isMultiplayerReady() && Multiplayer.Instance != null)
        {
            // Guards against NaN, which SetProgressDistance produces for a distance of 0 while
            // finishDistance is still 0.
            if (!float.IsNaN(_Progress.transform.localScale.x))
            {
                if (StageDistanceMultiplayerLine.Instance != null)
                    StageDistanceMultiplayerLine.Instance.setLocalProgress(_Progress.transform.localScale.x);
            }
        }
    }

    public void Crash()
    {
        // The coroutine shakes the label for 3.5 s and cancels the pending CrashIEEnd when it ends
        // normally. Both paths leave the label hidden at local position (0, 0, -1).
        StartCoroutine("CrashIE");
        Invoke("CrashIEEnd", 3.5f);
    }

    IEnumerator CrashIE()
    {
        float magnitude = 10, time = 3.5f, timer = 0;
        CrashText.SetActive(true);

        while (timer <= time)
        {
            // Random Euler angles within about ±10 degrees per axis, picked anew each frame.
            CrashText.transform.localRotation = Quaternion.Euler(UnityEngine.Random.insideUnitSphere * magnitude);
            timer += Time.deltaTime;
            yield return null;
        }

        CrashText.SetActive(false);
        CrashText.transform.localPosition = new Vector3(0f, 0f, - 1f);
        CancelInvoke("CrashIEEnd");
    }

    void CrashIEEnd()
    {
        CrashText.SetActive(false);
        CrashText.transform.localPosition = new Vector3(0f, 0f,-1f);
    }

    public void Show(float _FinishDistance = 0)
    {
        // Stored only for SetProgressDistance; the default is 0.
        finishDistance = _FinishDistance; 

        GameInterface.instance.statisticsMultiplayer.ShowMultiplayer();
        gameObject.SetActive(true);
        if (Multiplayer.local != null && Multiplayer.local.getAvatar() != null)
            avatar.sprite = Multiplayer.local.getAvatar();
    }

    public void Hide()
    {
        GameInterface.instance.statisticsMultiplayer.HideMultiplayer();
        gameObject.SetActive(false);
    }

    public void SetMidPoints(float stageDistance, float[] gatesDistances)
    {
        // Markers are placed in proportion: with a length of 10, a gate at 1000 of 4000 sits at
        // local x 2.5, raised by 16.2 and at z -3. Each call adds new markers.
        float length = _Right.position.x - _Left.position.x;
        for (int i = 0; i < gatesDistances.Length; i++)
        {
            GameObject midPoint = Instantiate(_MidPoint);
            midPoint.transform.SetParent(transform);
            midPoint.transform.localPosition = new Vector3(length * gatesDistances[i] / (stageDistance), 0f, -3f) + new Vector3(0, 16.2f, 0);
            midPoint.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            midPoint.SetActive(true);
        }
    }

    public void SetProgress(float percent)
    {
        // Expects a fraction from 0 to 1 and writes it straight into the x scale.
        _Progress.transform.localScale = new Vector3(percent, 1, 1);
    }

    public void SetProgressDistance (float distance)
    {
        _Progress.transform.localScale = new Vector3(distance / finishDistance, 1, 1);
    }
}
