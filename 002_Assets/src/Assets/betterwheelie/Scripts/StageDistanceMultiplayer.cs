/*
 * Extends the progress bar with an opponent: their name, avatar, a second marker and a bar for the
 * gap between the two. SimulateRace takes the opponent's recorded total time, crash seconds and
 * optional end time, then starts Race. Race advances percentage by a fixed step each physics tick,
 * pauses on crash seconds and stops at the end time. ScaleProgressbar turns the x gap between the
 * markers into the gap bar's scale and writes a signed value to Multiplayer.Distance; FixedUpdate
 * colors the bar green when that value is positive and red otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class  StageDistanceMultiplayer : StageDistance
{
    [SerializeField]
    private GameObject bar;

    [SerializeField] private GameObject DeathLine;

    [SerializeField]
    private Transform moto1;
    [SerializeField]
    private Transform moto2;

    [SerializeField] public StageDistance local;

    [SerializeField] private GameObject DistanceProgresbar;

    [SerializeField] private TextMesh nameTextMesh;
    [SerializeField] private TextMesh distance;

    [SerializeField] private SpriteRenderer ProgressColor;

    private TextMesh timeText;
    
    /// <summary>
    /// Seconds counted per recorded crash; the same value is taken off the race time and waited out
    /// in Race.
    /// </summary>
    private float crashTime = 3.26f;
    private float raceTime;
    private int endRace;
    
    /// <summary>
    /// Crash seconds not yet reached; CrashTime removes each entry as it is hit.
    /// </summary>
    private List<int> crash;

    public float percentageOneframe;
    public float percentage;
    
    private void Awake()
    {
        // Registers in story mode, or in the daily race when dailyUpdate is on.
        if (Global.isStoryMode || (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate))
        {
            StageController.RegisterDistanceMultiplayerController(this);
        }

        HideMultiplayer();
    }

    private void FixedUpdate()
    {
        // Exits when there is no opponent outside story mode without dailyUpdate, or in a daily
        // race without dailyUpdate.
        if ((Multiplayer.online == null && !Global.isStoryMode && !KIllSwitch.dailyUpdate) || (Global.playModeType == Global.PlayModeType.daily_race && !KIllSwitch.dailyUpdate))  return;
        // Exits only when all four coordinates are NaN.
        if(float.IsNaN(moto1.transform.position.x) && float.IsNaN(moto2.transform.position.x) && float.IsNaN(distance.transform.position.y) && float.IsNaN(distance.transform.position.z)) return;
        
        ScaleProgressbar();
        // Centers the distance label horizontally between the two markers and keeps its y and z.
        distance.transform.position = new Vector3(Vector3.Lerp(moto1.transform.position, moto2.transform.position, 0.5f).x, distance.transform.position.y, distance.transform.position.z);

        if(Multiplayer.Distance > 0)
            ProgressColor.color = Color.green;
        else
            ProgressColor.color = Color.red;
    }

    public void HideMultiplayer()
    {
        moto2.gameObject.SetActive(false);
        avatar.gameObject.SetActive(false);
        nameTextMesh.gameObject.SetActive(false);
        distance.gameObject.SetActive(false);
        bar.SetActive(false);
    }

    public void ShowMultiplayer()
    {
        if(Multiplayer.online == null) return;
        
        moto2.gameObject.SetActive(true);
        avatar.gameObject.SetActive(true);
        nameTextMesh.gameObject.SetActive(true);
        distance.gameObject.SetActive(true);
        bar.SetActive(true);
        avatar.sprite =  Multiplayer.online.getAvatar();

        nameTextMesh.text = Multiplayer.online.getName();
        distance.text = "0 m";
    }

    public void SimulateRace(MultiplayerUser player)
    {
        if ((Multiplayer.online == null && !Global.isStoryMode && !KIllSwitch.dailyUpdate) || (Global.playModeType == Global.PlayModeType.daily_race && !KIllSwitch.dailyUpdate)) return;
        DistanceProgresbar.SetActive(true);
        // The local crashTime here is the total: 2 crashes give 6.52 s.
        float crashTime = player.crash == null ? 0 : player.crash.Length*this.crashTime;
        // The cast drops the fraction before the crash time is taken off: 60.9 becomes 60, minus
        // 6.52 gives 53.48.
        raceTime = (int) player.raceTime - crashTime;
        endRace = (int) player.endRace;
        crash = player.crash == null ? new List<int>() : player.crash.ToList();
       
        
        // With fixedDeltaTime 0.02 and a race time of 53.48, each step adds about 0.000374, so the
        // bar fills after about 53.48 s of unpaused, crash-free steps.
        percentageOneframe = Time.fixedDeltaTime / raceTime;
        StartCoroutine("Race");
    }
    
    /// <summary>
    /// Returns true for a listed second and removes one copy of it. A duplicated second can
    /// therefore fire again on a later call in the same second.
    /// </summary>
    public bool CrashTime(int time)
    {
        if (crash.Count == 0) return false;
        
        if (crash.IndexOf(time) == -1) return false;
        crash.Remove(time);
            
        return true;
    }

    private void OnEnable()
    {
        if(Multiplayer.online == null) return;
        
        avatar.sprite =  Multiplayer.online.getAvatar();

        nameTextMesh.text = Multiplayer.online.getName();
        distance.text = "0 m";
        
    }

    private void OnDisable()
    {
        
    }

    public void RegisterMultiplayerLine(StageDistanceMultiplayerLine line)
    {
      
    }
    public void UnregisterMultiplayerLine()
    {
       
    }
    

   /// <summary>
   /// The timer counts simulated seconds. It advances by fixedDeltaTime only in the CrashTime call,
   /// never while paused or during crash waits. The loop ends when the timer passes raceTime, when
   /// percentage reaches 1, or at the end time; percentage is then set to 1.
   /// </summary>
   IEnumerator Race()
    {
       
        float timer = 0;
        percentage = 0;
        while (timer <= raceTime)
        {
            if (percentage >= 1)
                break;

            // While paused or in the tutorial, waits a frame without advancing the timer.
            if (Multiplayer.pause || Multiplayer.tutorialOn)
            {
                yield return null;
                continue;
            }

            // An endRace of 0 means no end time. Otherwise, at that second the opponent is shown
            // as out, Multiplayer.online.stop is set and the race ends.
            if (timer >= endRace && endRace != 0)
            {
                DeathLine.SetActive(true);
                StageDistanceMultiplayerLine.Instance.Death();
                Multiplayer.online.stop = true;
                DeathLine.SetActive(true);
                distance.gameObject.SetActive(false);
                moto2.GetComponent<SpriteRenderer>().color = Color.white;
                break;
            }
            
            // The timer advances before it is truncated: 4.98 becomes 5.00, so second 5 is
            // checked.
            if (CrashTime((int) (timer += Time.fixedDeltaTime)))
            {
                Crash();
                StageDistanceMultiplayerLine.Instance.Crash();
                Multiplayer.online.stop = true;
                // During a crash the progress is frozen, stop stays true, and the coroutine waits
                // 3.26 s.
                yield return new WaitForSeconds(crashTime);
            }
            else
            {
                // Adds one step to percentage, then pushes the new value into the base bar's
                // scale.
                SetProgress(percentage += percentageOneframe);
                Multiplayer.online.stop = false;
            }
            
            ScaleProgressbar();
            
            yield return new WaitForFixedUpdate();    
        }
        
        percentage = 1;
    }
    private void ScaleProgressbar()
    {
        if(StageDistanceMultiplayerLine.Instance != null && Multiplayer.online != null && Multiplayer.online.isMultiplayerReady())
        {
            if (float.IsNaN(moto2.parent.transform.position.x) && float.IsNaN(moto1.transform.position.x)) return;
            
            // A gap of 226.3 world units gives a scale of 0.5. With maxDistance 1000 that becomes
            // a Distance of -500 and the text "-500m", so the bar turns red whenever moto2's
            // parent is to the right of moto1.
            float scaleX = (moto2.parent.transform.position.x - moto1.transform.position.x) / 452.5999f;
            DistanceProgresbar.transform.localScale = new Vector3(scaleX, DistanceProgresbar.transform.localScale.y, DistanceProgresbar.transform.localScale.z);

            if (StageDistanceMultiplayerLine.Instance != null)
            {
                Multiplayer.Distance = scaleX * StageDistanceMultiplayerLine.Instance.maxDistance * -1;
                distance.text = Multiplayer.Distance.ToString("0") + "m";
            }
        }
    }
}
