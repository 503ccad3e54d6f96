/*
 * Shows one day's reward tile. Init hides all four reward groups, then picks a reward kind from
 * PlayerPrefs when saved is true and from the reward otherwise, and shows only that group with its
 * amounts or bike sprite. Claim later lights the shine and plays the claim animation.
 */
using UnityEngine;

public class DailyMaxRewardController : MonoBehaviour {

    public GameObject soft;
    public GameObject hard;
    public GameObject softAndHard;
    public GameObject bike;
    public GameObject[] checks;
    public GameObject shine;
    public SpriteRenderer bikeSprite;
    public TextMesh softAmount;
    public TextMesh hardAmount;
    public TextMesh softAndHard_Soft;
    public TextMesh softAndHard_Hard;
    public TextMesh day_number;
	public Animator claim;

    public DailyMaxReward dailyMaxReward;
    DailyMaxRewardEnum dailyMaxRewardEnum;

    public void Init(DailyMaxReward _dailyMaxReward, bool claimed, bool saved)
    {
        dailyMaxReward = _dailyMaxReward;
        
        shine.SetActive(false);
        
		// The shown day is one-based, so reward id 0 reads as day 1.
		day_number.text = string.Format(LocalizationManager.GetText("dailyRewards_day"),(dailyMaxReward.id+1).ToString());

        soft.SetActive(false);
        hard.SetActive(false);
        bike.SetActive(false);
        softAndHard.SetActive(false);
        

        
        if (saved)
        {
            // The key joins the name with the id, so id 3 reads "DailyMaxReward3"; a missing key
            // gives 0, cast to the enum.
            dailyMaxRewardEnum = (DailyMaxRewardEnum)PlayerPrefs.GetInt("DailyMaxReward" + dailyMaxReward.id, 0);
        }
        else
        {
            dailyMaxRewardEnum = dailyMaxReward.GetDailyMaxRewardEnum();
        }

        if (claimed)
            {
				// Claimed tiles get their checks and a disabled animator.
				claim.enabled =false;
                for( int i =0;i<checks.Length;i++)
                {
                    checks[i].SetActive(true);
                }
            }
        // A kind matching none of these cases leaves every group hidden.
        switch (dailyMaxRewardEnum)
        {
            case DailyMaxRewardEnum.Soft:
                soft.SetActive(true);
                softAmount.text = dailyMaxReward.soft.ToString();
                break;
            case DailyMaxRewardEnum.Hard:
                hard.SetActive(true);
                hardAmount.text = dailyMaxReward.hard.ToString();

                break;
            case DailyMaxRewardEnum.Bike:
                bike.SetActive(true);
                // The bike id indexes the shared cars list to fetch its sprite.
                bikeSprite.sprite = CarsData.instance.cars[dailyMaxReward.bikeId].carSprite;
                break;
            case DailyMaxRewardEnum.SoftAndHard:
                softAndHard.SetActive(true);
                softAndHard_Soft.text = dailyMaxReward.soft.ToString();
                softAndHard_Hard.text = dailyMaxReward.hard.ToString();
                break;

        }

    }

    public void Claim(float delay = 0)
    {
		// The shine turns on at once, but the animation waits delay seconds; Invoke finds the
		// method by its name string, so renaming it breaks this call.
		Invoke ("RunAnimClaim", delay);
        shine.SetActive(true);

    }

	void RunAnimClaim(){
		claim.Play ("Claim");
	}

}
