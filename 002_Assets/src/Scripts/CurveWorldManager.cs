/*
 * Drives the curved-world bend controller on this GameObject through a series of random, timed
 * bends. One instance is kept across scene loads. StartCurving loads tuning row 0 from
 * InGameTSVManager, enables the controller and restarts the Curving loop. Each cycle picks a
 * right/straight/left and an up/flat/down outcome by weighted chance, writes the angles into
 * _BendingVector, then Bending eases the controller toward that target while play is running.
 * SetPivotPoint and ResetBend act on the same controller directly.
 */
using System;
using System.Collections;
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class CurveWorldManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys its whole GameObject, so the static keeps
    /// pointing at the survivor.
    /// </summary>
    private static CurveWorldManager _Instance;

    private CurvedWorld_Controller _CurvedWorldController;

    private float left_chance;

    private float right_chance;

    private float straight_chance;

    private float up_chance;

    private float down_chance;

    private float flat_chance;

    private float higher_flat_chance;

    private float module_change_chance;

    private float init_time_min;

    private float init_time_max;

    private float min_up_bend;

    private float max_up_bend;

    private float min_down_bend;

    private float max_down_bend;

    private float min_right_bend;

    private float max_right_bend;

    private float min_left_bend;

    private float max_left_bend;

    private float min_time_next;

    private float max_time_next;

    private float _CurveSpeedFactor;

    /// <summary>
    /// Target bend: x holds the right/left angle and y the up/down angle, while z stays zero. It
    /// persists between cycles, so an axis whose pick selects nothing keeps its previous angle.
    /// </summary>
    private Vector3 _BendingVector = Vector3.zero;

    public Vector3 CurrentBend
    {
        get
        {
            return _CurvedWorldController.GetBend();
        }
    }

    public static CurveWorldManager Instance
    {
        get
        {
            return _Instance;
        }
    }

    private void Awake()
    {
        if (_Instance == null)
        {
            _Instance = this;
            _CurvedWorldController = GetComponent<CurvedWorld_Controller>();
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
        }
        else
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    private void Start()
    {
        // The controller stays off until StartCurving or SetPivotPoint enables it.
        _CurvedWorldController.enabled = false;
    }

    /// <summary>
    /// The ID selects a row of tuning data. The min/max pairs become Random.Range bounds for angles
    /// and waits, and _CurveSpeedFactor sets how long a transition takes per unit of bend distance.
    /// </summary>
    private void SetValues(int ID)
    {
        left_chance = InGameTSVManager.instance.WorldLeftChance(ID);
        right_chance = InGameTSVManager.instance.WorldRightChance(ID);
        straight_chance = InGameTSVManager.instance.WorldStraightChance(ID);
        up_chance = InGameTSVManager.instance.WorldUpChance(ID);
        down_chance = InGameTSVManager.instance.WorldDownChance(ID);
        flat_chance = InGameTSVManager.instance.WorldFlatChance(ID);
        init_time_min = InGameTSVManager.instance.WorldInitTimeRange(ID, 0);
        init_time_max = InGameTSVManager.instance.WorldInitTimeRange(ID, 1);
        min_up_bend = InGameTSVManager.instance.WorldUpAngleRange(ID, 0);
        max_up_bend = InGameTSVManager.instance.WorldUpAngleRange(ID, 1);
        min_down_bend = InGameTSVManager.instance.WorldDownAngleRange(ID, 0);
        max_down_bend = InGameTSVManager.instance.WorldDownAngleRange(ID, 1);
        min_right_bend = InGameTSVManager.instance.WorldRightAngleRange(ID, 0);
        max_right_bend = InGameTSVManager.instance.WorldRightAngleRange(ID, 1);
        min_left_bend = InGameTSVManager.instance.WorldLeftAngleRange(ID, 0);
        max_left_bend = InGameTSVManager.instance.WorldLeftAngleRange(ID, 1);
        min_time_next = InGameTSVManager.instance.WorldNextTimeRange(ID, 0);
        max_time_next = InGameTSVManager.instance.WorldNextTimeRange(ID, 1);
        _CurveSpeedFactor = InGameTSVManager.instance.BendMod(ID);
    }

    public void StartCurving()
    {
        if (_CurvedWorldController == null)
        {
            return;
        }
        SetValues(0);
        _CurvedWorldController.enabled = true;
        // Stopping first keeps repeated calls from running two Curving loops that write the same
        // bend.
        StopAllCoroutines();
        StartCoroutine(Curving());
    }

    public void SetPivotPoint(Transform trans)
    {
        if (_CurvedWorldController == null)
        {
            return;
        }
        _CurvedWorldController.enabled = true;
        _CurvedWorldController.pivotPoint = trans;
    }

    public void ResetBend()
    {
        if (_CurvedWorldController == null)
        {
            return;
        }
        _CurvedWorldController.SetBend(Vector3.zero);
    }

    private IEnumerator Curving()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(init_time_min, init_time_max));
        while (true)
        {
            RandomBendDirection(BendType.RightLeft, right_chance, straight_chance, left_chance);
            RandomBendDirection(BendType.UpDown, up_chance, flat_chance, down_chance);

            // The pause between bends only starts after the current transition has ended.
            yield return StartCoroutine(Bending());
            yield return new WaitForSeconds(UnityEngine.Random.Range(min_time_next, max_time_next));
        }
    }

    /// <summary>
    /// Scales a uniform value by the sum of the weights and takes the first index whose running sum
    /// exceeds it. Index 0 is the right or up outcome, 1 is straight or flat, and 2 is left or
    /// down. For example, weights 0.2, 0.5, 0.3 with a value of 0.6 give running sums 0.2 then 0.7,
    /// so index 1 is chosen. If all weights are zero, no index is chosen.
    /// </summary>
    private void RandomBendDirection(BendType type, params float[] values)
    {
        float pick = UnityEngine.Random.value;
        float total = 0f;
        float cumulative = 0f;
        foreach (float chance in values)
        {
            total += chance;
        }

        pick *= total;
        for (int i = 0; i < values.Length; i++ )
        {
            cumulative += values[i];
            if (pick < cumulative)
            {
                SetBend(type, i);
                break;
            }
        }
    }

    /// <summary>
    /// Indices 1 and any value outside 0 to 2 leave the angle at 0, so that axis straightens.
    /// </summary>
    private void SetBend(BendType type, int bendDirection)
    {
        float angle = 0f;
        if (type == BendType.RightLeft)
        {
            if (bendDirection == 0)
            {
                angle = UnityEngine.Random.Range(min_right_bend, max_right_bend);
            }
            else if (bendDirection == 1)
            {
                angle = 0f;
            }
            else if (bendDirection == 2)
            {
                angle = UnityEngine.Random.Range(min_left_bend, max_left_bend);
            }
            _BendingVector.x = angle;
        }
        else if (type == BendType.UpDown)
        {
            if (bendDirection == 0)
            {
                angle = UnityEngine.Random.Range(min_up_bend, max_up_bend);
            }
            else if (bendDirection == 1)
            {
                angle = 0f;
            }
            else if (bendDirection == 2)
            {
                angle = UnityEngine.Random.Range(min_down_bend, max_down_bend);
            }
            _BendingVector.y = angle;
        }
    }

    /// <summary>
    /// Captures the start bend and target once, then lerps with t = elapsedTime / (distance *
    /// _CurveSpeedFactor). For example, a distance of 10 with a factor of 0.5 reaches the target
    /// after 5 s of movement at SpeedRatio 1. Lerp clamps t at 1, so the bend lands exactly on the
    /// target and the loop ends. time caps the transition at 20 s of active frame time even if it
    /// is unfinished.
    /// </summary>
    private IEnumerator Bending()
    {
        Vector3 bend = _CurvedWorldController.GetBend();
        Vector3 bendingVector = _BendingVector;
        float length = Vector3.Distance(bend, bendingVector);
        float time = 20f;
        float elapsedTime = 0f;
        float localFactor = length * _CurveSpeedFactor;
        while (Vector3.Distance(_CurvedWorldController.GetBend(), _BendingVector) > Mathf.Epsilon && time > 0f)
        {
            yield return null;
            // Progress and the 20 s cap both freeze while play isn't ready, is paused or over, or
            // while the player isn't moving.
            if (GameController.instance.gameReady && 
                !GameController.instance.isPaused && 
                !GameController.instance.gameOver && 
                GameController.instance.playerObj.isMoving)
            {
                Vector3 v = Vector3.Lerp(bend, bendingVector, elapsedTime / localFactor);
                _CurvedWorldController.SetBend(v);
                // A faster player, with a higher SpeedRatio, moves through the transition faster.
                // The time cap ignores speed.
                elapsedTime += Time.deltaTime * GameController.instance.playerObj.SpeedRatio;
                time -= Time.deltaTime;
            }
        }
    }

    private enum BendType
    {
        RightLeft,
        UpDown
    }
}
