/*
 * Drives one reward tile in the daily rewards strip. Init shows the soft or hard currency icons
 * and the amount, then applies the locked or completed look. Mouse events are passed to the owning
 * DailyRewardsController so the strip can handle dragging. The unlock and complete animations ask
 * the controller to shift tiles, using this tile's index.
 */
using UnityEngine;

public class DailyRewardController : MonoBehaviour {
    private DailyRewardsController controller;

    public TextMesh rewardAmount;
    public GameObject softSmall;
    public GameObject softBig;
    public GameObject hardSmall;
    public GameObject hardBig;
    public GameObject lockIcon;
    public GameObject checkIcon;
    public GameObject checkShine;
    public GameObject amount;
    public Animation animationDailyReward;
    public AnimationClip unl;
    public AnimationClip comp;

    public SpriteRenderer[] spritesToGrayscaleBlend;
    public TextMesh[] textToGrayscaleBlend;

    private int index;

    /// <summary>
    /// A reward with no positive soft amount is shown as hard currency, even when its hard amount
    /// is zero. If isLock and isComplete are both true, Completed runs last, so the amount stays
    /// visible.
    /// </summary>
    public void Init(int _index, DailyReward reward, DailyRewardsController _controller, bool isLock, bool isComplete) {
        index = _index;
        if (reward.soft > 0) {
            SetViewForSoft(reward.soft);
        } else {
            SetViewForHard(reward.hard);
        }

        lockIcon.SetActive(isLock);
        checkIcon.SetActive(isComplete);
        controller = _controller;
        checkShine.SetActive(false);
        if (isLock) {
            Locked();
        }
        if (isComplete) {
            Completed();
        }
    }

    

    private void SetViewForSoft(int amount) {
        rewardAmount.text = amount.ToString();
        softSmall.SetActive(true);
        softBig.SetActive(true);
        hardSmall.SetActive(false);
        hardBig.SetActive(false);
    }
    private void SetViewForHard(int amount) {
        rewardAmount.text = amount.ToString();
        softSmall.SetActive(false);
        softBig.SetActive(false);
        hardSmall.SetActive(true);
        hardBig.SetActive(true);
    }

    /// <summary>
    /// The tile has no input handling of its own; each mouse event is forwarded to the controller
    /// given in Init.
    /// </summary>
    private void OnMouseDown() {
        controller.OnMouseDown();
    }
    private void OnMouseDrag() {
        controller.OnMouseDrag();
    }
    private void OnMouseUp() {
        controller.OnMouseUp();
    }

    /// <summary>
    /// Waits 1.8 s when the strip is also moving, otherwise 1.3 s. Invoke finds UnlockAnim by its
    /// name string, so renaming that method breaks this call.
    /// </summary>
    public void DelayUnlock(bool withMove = false) {
        if (withMove) {
            Invoke("UnlockAnim",1.8f);
            return;
        }
        Invoke("UnlockAnim",1.3f);
    }

    private void UnlockAnim() {
        // Asks the controller to move the tiles around this index by a margin of 10 over 1.5 s.
        controller.MoveRewardByMargines(index, 10, 1.5f);
        animationDailyReward.clip = unl;
        animationDailyReward.Play();
    }

    public void Complete() {
        // A margin of 0 moves the tiles back to their normal spacing while the completion
        // animation plays.
        controller.MoveRewardByMargines(index,0f, 1.7f);
        checkShine.SetActive(true);
        animationDailyReward.clip = comp;
        animationDailyReward.Play();
    }

    /// <summary>
    /// Completed and Locked dim the sprites to the same gray and shrink the tile to 80%. They
    /// differ in which icon is shown and in whether the amount stays visible.
    /// </summary>
    private void Completed() {
        for (var i = 0; i < spritesToGrayscaleBlend.Length; i++) {
            spritesToGrayscaleBlend[i].color = new Color(0.58f,0.58f,0.58f,1);
        }
        checkIcon.SetActive(true);
        transform.localScale = new Vector3(0.8f, 0.8f, 1);
        amount.SetActive(true);
    }

    private void Locked() {
        for (var i = 0; i < spritesToGrayscaleBlend.Length; i++) {
            spritesToGrayscaleBlend[i].color = new Color(0.58f,0.58f,0.58f,1);
        }
        lockIcon.SetActive(true);
        transform.localScale = new Vector3(0.8f, 0.8f, 1);
        amount.SetActive(false);
    }

}
