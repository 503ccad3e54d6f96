/*
 * Draws a stage's lock, background and star icons from a star count, and saves the player's best
 * star count per stage in PlayerPrefs. A stored count of -1, the default for a stage that was
 * never written, means the stage is locked. Earning at least one star unlocks the next stage by
 * storing 0 for it and raises the saved story progress. PinSelected switches between the plain and
 * the selected outline.
 */
using UnityEngine;

public class StarsController : MonoBehaviour
{
    [SerializeField] SpriteRenderer[] _Stars;
    [SerializeField] GameObject _Lock;
    [SerializeField] Sprite _InactiveSprite;
    [SerializeField] Sprite _ActiveSprite;

    [SerializeField] SpriteRenderer _BG;
    [SerializeField] Sprite _LockedBGSprite;
    [SerializeField] Sprite _UnlockedBGSprite;
    [SerializeField] Sprite _LockedOutlineSprite;
    [SerializeField] Sprite _UnlockedOutlineSprite;
    [SerializeField] GameObject _Outline;
    [SerializeField] GameObject _OutlineSelected;

    public bool Available = true;

    /// <summary>
    /// Does nothing if the stage ID is past the stage count or the count exceeds the number of star
    /// renderers. The lock is only re-checked while the lock object is active.
    /// </summary>
    public void ShowStars(int stageID, int starsCount)
    {
        if (stageID > InGameTSVManager.instance.StagesCount)
        {
            return;
        }
        if (starsCount > _Stars.Length)
        {
            return;
        }
        if (_Lock.activeSelf)
        {
            if (SetLock(starsCount))
            {
                Available = false;
                return;
            }
            Available = true;
        }

        // Clears the unearned stars first and then lights the first starsCount, e.g. 2 of 3 lights
        // stars 0 and 1.
        for (int i = starsCount; i < _Stars.Length; i++)
        {
            _Stars[i].sprite = _InactiveSprite;
        }

        for (int i = 0; i < starsCount; i++)
        {
            _Stars[i].sprite = _ActiveSprite;
        }
    }

    public int GetStars(int stageID)
    {
        // Returns -1 for a stage that has no stored value, which ShowStars treats as locked.
        return PlayerPrefs.GetInt("stage" + stageID, -1);
    }

    public void SetStars(int stageID, int starsCount)
    {
        // Keeps the best result, e.g. a stored 2 stays 2 after a new run with 1.
        PlayerPrefs.SetInt("stage" + stageID, Mathf.Max(GetStars(stageID), starsCount));
        // GetStars already returns the value written on the line above, so this key receives the
        // same best count.
        PlayerPrefs.SetInt("version1.10helper" + stageID, Mathf.Max(GetStars(stageID), starsCount));
        if (starsCount > 0)
        {
            // Passing 0 only unlocks the next stage. The Max keeps any stars already stored there,
            // and the count of 0 ends the recursion after one step.
            SetStars(stageID + 1, 0);
            PlayerPrefs.SetInt("storyProgress", Mathf.Max(PlayerPrefs.GetInt("storyProgress", 0), stageID + 1));
        }
    }

    bool SetLock(int starsCount)
    {
        var locked = starsCount < 0;

        _Lock.SetActive(locked);
        foreach (var star in _Stars)
        {
            star.gameObject.SetActive(!locked);
        }

        if (locked)
        {
            _BG.sprite = _LockedBGSprite;
        }
        else
        {
            _BG.sprite = _UnlockedBGSprite;
        }

        return locked;
    }

    public void PinSelected(bool selected = true)
    {
        _Outline.gameObject.SetActive(!selected);
        _OutlineSelected.gameObject.SetActive(selected);
    }
}
