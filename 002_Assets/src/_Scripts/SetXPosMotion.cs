/*
 * During online play, moves a target transform along x to follow this object on each physics step
 * and reports online progress to the distance line. Start aligns the target once and records the
 * start x. FixedUpdate skips its work when no multiplayer is present, play is stopped, or the game
 * is paused outside asynchronous multiplayer.
 */
using UnityEngine;

public class SetXPosMotion : MonoBehaviour
{
    [SerializeField]
    private Transform posToChange;
    [SerializeField]
    private GameObject procentObject;

    private float accelerationTime = 0f;
    private float lastPosX;

    private float procent;
    private float startPosX;

    void Start()
    {
        // Same gate as in FixedUpdate; on this early return startPosX stays 0.
        if (Multiplayer.online == null || ((!Global.isStoryMode || Global.playModeType == Global.PlayModeType.daily_race) && !KIllSwitch.dailyUpdate))
        {
            return;
        }
        lastPosX = transform.position.x;
        accelerationTime = 0f;

        lastPosX = posToChange.position.x;
        Vector3 posTmp = posToChange.position;
        posTmp.x = transform.position.x;
        posToChange.position = posTmp;
        startPosX = transform.position.x;
    }

    void FixedUpdate()
    {
        if (Multiplayer.Instance == null)
        { //In case the multiplayer isn't in the scene
            return;
        }
        if (Multiplayer.online == null || ((!Global.isStoryMode || Global.playModeType == Global.PlayModeType.daily_race) && !KIllSwitch.dailyUpdate) || Multiplayer.online.stop)
        {
            return;
        }
        if ((GameController.instance.isPaused || Multiplayer.pause || Multiplayer.tutorialOn) && !Multiplayer.multiplayerAsynchronous)
        {
            return;
        }
        // accelerationTime grows by the fixed step while this object's x differs from the target's
        // previous x, and resets to zero when they match.
        if (lastPosX == transform.position.x)
        {
            accelerationTime = 0f;
        }
        else
        {
            accelerationTime += Time.fixedDeltaTime;
        }

        lastPosX = posToChange.position.x;

        Vector3 posTmp = posToChange.position;
        posTmp.x = transform.position.x;
        // A NaN in any coordinate leaves the target where it was.
        if (!float.IsNaN(posTmp.x) && !float.IsNaN(posTmp.y) && !float.IsNaN(posTmp.z))
        {
            posToChange.position = posTmp;
        }

        if (StageDistanceMultiplayerLine.Instance != null && Multiplayer.online != null && Multiplayer.online.isMultiplayerReady())
            StageDistanceMultiplayerLine.Instance.setOnlineProgress((posToChange.position.x - startPosX) / (posTmp.x - startPosX) * procentObject.transform.localScale.x);
    }

    public float DistancePoint(float x1, float x2)
    {
        return Vector3.Distance(new Vector3(x1, 0f, 0f), new Vector3(x2, 0f, 0f));
    }
}
