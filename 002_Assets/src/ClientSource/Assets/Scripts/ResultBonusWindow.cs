using UnityEngine;

public class ResultBonusWindow : MonoBehaviour
{
    public TextMesh bonusText;

    // the daily race pays Global.dailyReward per near miss, doubled with double money
    public void Show()
    {
        int bonus = GameController.instance.playerObj.overTaked * Global.dailyReward;
        if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
            bonus *= 2;

        ShopManager.instance.CreditBalance(bonus);
        bonusText.text = bonus.ToString();
        gameObject.SetActive(true);
    }
}
