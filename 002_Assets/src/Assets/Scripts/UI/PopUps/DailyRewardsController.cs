/*
 * Runs a horizontal strip of daily reward cards that the player can drag and that snaps to whole
 * cards. Show rebuilds the cards from DailyQuestsManager's rewards and positions the strip near
 * today's win count. On a win it also completes the current card and schedules an unlock and focus
 * on the next one. The fractional currentIndex is the shared scroll position: dragging, MoveTo and
 * SetAtNearest change it, and UpdatePosition lays out every card from it, centerIndex and margin.
 * Every frame Update refreshes the countdown to local midnight, and Hide slides the cards and
 * listed objects horizontally with iTween.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyRewardsController : MonoBehaviour
{
    public GameObject dailyRewardPrefab;
    public GameObject[] dailyRewardGameObjects;
    public TextMesh timeToEnd;
    public TextMesh progressText;
    public ProgressBarController progressBar;
    public GameObject hidePosition;
    public GameObject[] objectsToHide;

    /// <summary>
    /// Scroll position in card units. Card i sits at offsetx + (i - currentIndex) * 180 + margin,
    /// so currentIndex 2 puts card 2 at x = 14 plus its margin.
    /// </summary>
    private float currentIndex = 0;
    private int indexToAnim;
    /// <summary>
    /// Cards before this index are shifted left by margin and cards after it right, which opens a
    /// gap around this card.
    /// </summary>
    private int centerIndex;
    private int offsetx;
    private static int distanceBetweenGO = 180;
    private DailyQuestSummaryController dailyQuestSummaryController;
    private Vector3 oldMouseposition;
    /// <summary>
    /// The collider's original width, cached on the first Show so later calls scale from it rather
    /// than compounding.
    /// </summary>
    private float colliderWidth;
    private IEnumerator changeMargin;

    public float hideAnimTime = 1.3f;
    public float margin = 10;

    private void Update()
    {
        UpdateTime();
    }

    private void UpdateTime()
    {
        DateTime todayDateTime = DateTime.Now;
        // Midnight today plus 24 hours gives the next midnight, so at 22:15:30 the text shows
        // 01:44:30.
        DateTime tomorrowDateTime = new DateTime(todayDateTime.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
        tomorrowDateTime = tomorrowDateTime.Add(new TimeSpan(24, 0, 0));
        TimeSpan remainingTime = tomorrowDateTime - DateTime.Now;
        timeToEnd.text = string.Format("{0:00}:{1:00}:{2:00}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
    }

    private void UpdateProgressBar(bool win)
    {
        int totalRacers = DailyQuestsManager.GetDailyRacersInDay();
        int completedRaces = DailyQuestsManager.GetDailyRacersWinInDay();

        // A win adds one to the stored count: 2 wins out of 5 races shows 3/5 and fills the bar to
        // 0.6.
        if (win)
        {
            completedRaces++;
        }

        progressText.text = completedRaces.ToString() + "/" + totalRacers.ToString();
        progressBar.SetProgress((float)completedRaces / totalRacers);
    }

    public void Show(bool win)
    {	        
        BoxCollider collider = GetComponent<BoxCollider>();			
        if (colliderWidth == 0) colliderWidth = collider.size.x;
        collider.size = new Vector3(colliderWidth * UIScalerX.UIRange / 1.333f, collider.size.y, collider.size.z);			
				
        gameObject.SetActive(true);
        UpdateProgressBar(win);
        DailyReward[] dailyRewards = DailyQuestsManager.GetDailyRewards();

        // The previous cards are destroyed first, so calling Show again doesn't stack a second
        // set.
        for (int i = 0; i < dailyRewardGameObjects.Length; i++)
        {
            DestroyObject(dailyRewardGameObjects[i]);
        }

        dailyRewardGameObjects = new GameObject[dailyRewards.Length];
        int centerIndexInDay = DailyQuestsManager.GetDailyRacersWinInDay();

        currentIndex = centerIndexInDay;
        centerIndex = centerIndexInDay;

        offsetx = 14;
        // The starting scroll is clamped between 1 (or 2 when Device.UIRange exceeds 1.9) and
        // Length-2. With 7 rewards and 6 wins, currentIndex becomes 5.
        if (currentIndex < 1f)
        {
            currentIndex = 1f;
        }

        if (Device.UIRange > 1.9f &&
            currentIndex < 2)
        {
            currentIndex = 2;
        }

        if (currentIndex > dailyRewardGameObjects.Length - 2)
        {
            currentIndex = dailyRewardGameObjects.Length - 2;
        }

        for (int i = 0; i < dailyRewards.Length; i++)
        {
            // This local margin shadows the field. It is zero only for the center card.
            float margin = 0;

            if (i < centerIndex)
            {
                margin = -this.margin;
            }

            if (i > centerIndex)
            {
                margin = this.margin;
            }

            Vector3 dailyRewardPosition = new Vector3(margin + offsetx + distanceBetweenGO * (i - currentIndex), 15, 0);

            dailyRewardGameObjects[i] = (GameObject)Instantiate(dailyRewardPrefab, Vector3.zero, Quaternion.identity);
            dailyRewardGameObjects[i].transform.parent = transform;
            dailyRewardGameObjects[i].transform.localPosition = dailyRewardPosition;
            // The last two flags tell each card whether it comes after or before today's win
            // index.
            dailyRewardGameObjects[i].GetComponent<DailyRewardController>().Init(i, dailyRewards[i], this, (i > centerIndexInDay), (i < centerIndexInDay));
        }

        if (win)
        {
            indexToAnim = centerIndexInDay + 1;

            // This expects the win count to be a valid card index, because it completes today's
            // card directly.
            dailyRewardGameObjects[centerIndexInDay].GetComponent<DailyRewardController>().Complete();
            if (indexToAnim < dailyRewardGameObjects.Length)
            {
                // Focus is scheduled only when the next card lies between index 2 and Length-2
                // inclusive. With 7 cards, that is 2 through 5.
                if (indexToAnim >= 2 && indexToAnim <= dailyRewardGameObjects.Length - 2)
                {
                    Invoke("FocusOnNext", 1.2f);
                }

                // DelayUnlock gets true only for indices 2 through Length-3, a narrower upper
                // bound than the focus check above.
                dailyRewardGameObjects[indexToAnim].GetComponent<DailyRewardController>().DelayUnlock(indexToAnim >= 2 && indexToAnim < dailyRewardGameObjects.Length - 2);
            }
        }
    }

    public void Hide()
    {
        for (int i = 0; i < dailyRewardGameObjects.Length; i++)
        {
            Vector3 position = dailyRewardGameObjects[i].transform.position;

            Vector3 target = hidePosition.transform.position;
            // Only x is replaced, so items slide sideways while keeping their height and depth.
            position.x = target.x;
            iTween.MoveTo(dailyRewardGameObjects[i], position, hideAnimTime);
        }

        for (int i = 0; i < objectsToHide.Length; i++)
        {
            Vector3 position = objectsToHide[i].transform.position;

            position.x = hidePosition.transform.position.x;
            iTween.MoveTo(objectsToHide[i], position, hideAnimTime);
        }
    }

    private void FocusOnNext()
    {
        FocusOn(indexToAnim);
    }

    public void FocusOn(int index)
    {
        // Starting by name lets StopCoroutine cancel a running focus, so a new focus replaces the
        // old one.
        StopCoroutine("MoveTo");
        StartCoroutine("MoveTo", index);
    }

    IEnumerator MoveTo(int index)
    {
        // Steps 0.05 per frame until within 0.06 of the target, then snaps. Going from 1 to 3
        // takes about 39 frames.
        while (currentIndex - index > 0.06f)
        {
            currentIndex -= 0.05f;
            UpdatePosition();
            yield return null;
        }

        while (currentIndex - index < -0.06f)
        {
            currentIndex += 0.05f;
            UpdatePosition();
            yield return null;
        }

        currentIndex = index;
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        for (int i = 0; i < dailyRewardGameObjects.Length; i++)
        {
            float margin = 0;

            if (i < centerIndex)
            {
                margin = -this.margin;
            }

            if (i > centerIndex)
            {
                margin = this.margin;
            }

            Vector3 dailyRewardPosition = new Vector3(0.0f + offsetx + (i - currentIndex) * distanceBetweenGO + margin, 15, 0);
            dailyRewardGameObjects[i].transform.localPosition = dailyRewardPosition;
        }
    }

    public void OnMouseDown()
    {
        // Stopping the snap lets the drag take over from the current fractional position.
        StopCoroutine("SetAtNearest");
        oldMouseposition = Input.mousePosition;
    }

    public void OnMouseDrag()
    {
        // Dividing the pixel delta by 180 scrolls one card per 180 pixels of horizontal drag.
        // Dragging left increases the index.
        currentIndex += (oldMouseposition.x - Input.mousePosition.x) / distanceBetweenGO;
        currentIndex = Mathf.Clamp(currentIndex, 1, dailyRewardGameObjects.Length - 2);
        oldMouseposition = Input.mousePosition;
        UpdatePosition();
    }

    public void OnMouseUp()
    {
        StartCoroutine("SetAtNearest");
    }

    public IEnumerator SetAtNearest()
    {
        // Moves toward the nearest whole card at 0.05 per frame, using the same 0.06 tolerance as
        // MoveTo, then rounds.
        while (currentIndex - Mathf.RoundToInt(Mathf.Clamp(currentIndex, 0, dailyRewardGameObjects.Length - 1)) > 0.06f)
        {
            currentIndex -= 0.05f;
            UpdatePosition();
            yield return null;
        }

        while (currentIndex - Mathf.RoundToInt(Mathf.Clamp(currentIndex, 0, dailyRewardGameObjects.Length - 1)) < -0.06f)
        {
            currentIndex += 0.05f;
            UpdatePosition();
            yield return null;
        }

        currentIndex = Mathf.RoundToInt(currentIndex);
        UpdatePosition();
    }

    public void MoveRewardByMargines(int index, float targetMargin, float time)
    {
        centerIndex = index;
        // Only one margin animation runs at a time. A new call restarts it from the current
        // margin.
        if (changeMargin != null) StopCoroutine(changeMargin);
        changeMargin = ChangeMarginC(time, targetMargin);
        StartCoroutine(changeMargin);
    }

    void ChangeMargin(float value)
    {
        margin = value;
        UpdatePosition();
    }

    /// <summary>
    /// Interpolates linearly from the starting margin to value: from 10 to 40 over 0.5 s gives 25
    /// at 0.25 s. A time of zero or less skips the loop.
    /// </summary>
    IEnumerator ChangeMarginC(float time, float value)
    {
        float currentTime = 0;
        float currentValue = margin;

        while (time > currentTime)
        {
            currentTime += Time.deltaTime;
            margin = currentValue + ((currentTime / time) * (value - currentValue));
            UpdatePosition();
            yield return null;
        }

        // The last step can pass time, so margin is set exactly to value here.
        margin = value;
    }
}
