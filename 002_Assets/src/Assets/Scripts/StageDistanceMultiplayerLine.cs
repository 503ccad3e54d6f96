/*
 * Draws the online opponent's marker along the stage and keeps it in step with the race. Start
 * removes the component unless an opponent exists and the mode and kill-switch checks pass. It
 * then launches MovePin, which keeps waiting and sliding the pin along local z toward new targets
 * from PinSettings. Each LateUpdate eases the marker toward the player's x minus
 * Multiplayer.Distance, prints that distance and scrolls the texture on both line renderers. The
 * pin advances only while that LateUpdate saw the marker move. OnEnable and OnDisable maintain the
 * static Instance, and Crash plays a 3.5 second shake.
 */
using System.Collections;
using UnityEngine;

public class StageDistanceMultiplayerLine : MonoBehaviour
{

    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so it is null whenever no line is enabled.
    /// </summary>
    public static StageDistanceMultiplayerLine Instance;

    public GameObject pin;
    public TextMesh distance;

    public TextMesh playerName;
    public SpriteRenderer avatar;
    
    public GameObject death;
    public GameObject crash;

    Vector3 lastPos = Vector3.zero;
    /// <summary>
    /// Velocity state that SmoothDamp carries from frame to frame.
    /// </summary>
    Vector3 velocity = Vector3.zero;

    public float maxDistance;

    Vector3 startPos;
    Vector3 newPos;
    /// <summary>
    /// True when LateUpdate changed the position this frame; MovePin only advances the pin while it
    /// is true.
    /// </summary>
    bool moving;

    private float offset;
    /// <summary>
    /// Subtracted from offset every LateUpdate, so after 25 frames the texture offset is -1.0.
    /// </summary>
    private float offsetUp = 0.04f;

    public MeshRenderer l1;
    public MeshRenderer l2;


    public void Crash() {
        StartCoroutine("CrashIE");
    }

    public void Death() {
        death.SetActive(true);
    }

    IEnumerator CrashIE() {
        var shakeAngle = 5f;
        var duration = 3.5f;
        var elapsed = 0f;

        crash.SetActive(true);

        while (elapsed <= duration) {
            // insideUnitSphere.x lies in [-1, 1], so the z tilt stays within ±5 degrees.
            crash.transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f, Random.insideUnitSphere.x * shakeAngle));
            elapsed += Time.deltaTime;
            yield return null;
        }

        crash.SetActive(false);
        // Puts the crash object back at the line's recorded start position once hidden.
        crash.transform.position = startPos;
    }


    void Update() {

        if (Input.GetKeyDown("c")) {
            Crash();
        }
    }
    

    void Start() {

        // Destroy(this) removes only this component, so LateUpdate and MovePin never run for a
        // race with no opponent.
        if (Multiplayer.online == null 
            || ((!Global.isStoryMode || Global.playModeType == Global.PlayModeType.daily_race) && !KIllSwitch.dailyUpdate)
            || !KIllSwitch.multiplayerAvailable()) {

            Destroy(this);
            return;
        }

        // Recorded before any movement; SetProgress and CrashIE both measure from it.
        startPos = gameObject.transform.position;
        pin.transform.localPosition = new Vector3(0f, 0f, Multiplayer.PinSettings.leftEdge);
        StartCoroutine("MovePin");
    }

    void OnEnable() {
        Instance = this;

        // The same gates as Start, minus multiplayerAvailable; on failure the avatar and name are
        // left as they are.
        if (Multiplayer.online == null
            || ((!Global.isStoryMode || Global.playModeType == Global.PlayModeType.daily_race) && !KIllSwitch.dailyUpdate)) {
            return;
        }

        avatar.sprite = Multiplayer.online.getAvatar();
        playerName.text = Multiplayer.online.getName();
    }

    void OnDisable() {
        Instance = null;
    }

    public void SetMaxDistance(float max) {
        maxDistance = max;

    }

    public void SetProgress(float value) {
        // LerpUnclamped extrapolates: with maxDistance 100, a value of 0.5 gives startPos +
        // (50,0,0) and 1.5 gives +150.
        newPos = Vector3.LerpUnclamped(startPos, startPos + new Vector3(maxDistance, 0, 0), value);
    }

    public void setLocalProgress(float p) {
        Multiplayer.local.progress = p;
    }

    public void setOnlineProgress(float p) {
        if (Multiplayer.tutorialOn)
            return;
        Multiplayer.online.progress = p;
    }

    public void SetDistanceFromPlayer() {}

    public void setTime(float time) {
    }

    void LateUpdate() {
        // When paused in synchronous multiplayer, the marker freezes and is marked not moving,
        // which also halts the pin; asynchronous play carries on.
        if (GameController.instance.isPaused || Multiplayer.pause) {
            if (!Multiplayer.multiplayerAsynchronous) {
                moving = false;
                return;
            }
        }

        // NaN input skips the frame and leaves the marker where it was.
        if (float.IsNaN(Multiplayer.Distance) || float.IsNaN(maxDistance)) {
            return;
        }

        // Player at x 120 and Distance 30 put the marker at x 90.
        float realMultiarrowDist = GameController.instance.playerObj.transform.position.x - Multiplayer.Distance;

        if (float.IsNaN(realMultiarrowDist)) {
            return;
        }

        newPos = new Vector3(realMultiarrowDist, 0, 0);

        if (float.IsNaN(newPos.x) || float.IsNaN(newPos.y) || float.IsNaN(newPos.z)) {
            return;
        }
        
        // A 0.1 second smooth time softens jumps in the reported distance.
        transform.position = Vector3.SmoothDamp(transform.position, newPos, ref velocity, 0.1f);

        moving = transform.position != lastPos;
        lastPos = transform.position;

        // "0" rounds to whole metres, so 12.6 shows as "13m".
        distance.text = Multiplayer.Distance.ToString("0") + "m";
        
        offset -= offsetUp;

        l1.materials[0].SetTextureOffset("_MainTex", new Vector2(offset, 0));
        l2.materials[0].SetTextureOffset("_MainTex", new Vector2(offset, 0));
    }

    IEnumerator MovePin() {

        // Keeps the pin's x and y and takes only a new z; the speed stays fixed for this pass.
        Vector3 goal = new Vector3(pin.transform.localPosition.x, pin.transform.localPosition.y, Multiplayer.PinSettings.getNewZ());
        float speed = Multiplayer.PinSettings.getSpeed();

        yield return new WaitForSeconds(Multiplayer.PinSettings.getTime());

        // Exact equality ends the loop because MoveTowards returns the goal itself once it is
        // within one step.
        while (pin.transform.localPosition.z != goal.z) {

            if ((GameController.instance.isPaused || Multiplayer.pause) && !Multiplayer.multiplayerAsynchronous) {
                yield return null;
                continue;
            }

            if (!moving) {
                yield return null;
                continue;
            }

            pin.transform.localPosition = Vector3.MoveTowards(pin.transform.localPosition, goal, speed * Time.deltaTime);

            yield return null;
        }


        // Restarts itself, so the pin keeps picking new targets for as long as the component
        // lives.
        StartCoroutine("MovePin");

    }


}
