/*
 * In Awake, each flag toggle gets its label type from InGameTSVManager by its array index. On
 * every physics step, purchase buttons for items already bought are hidden. The combined purchase
 * hides all three buttons, while noAds or doubleMoney hides its own button plus the combined one.
 * This code only deactivates buttons.
 */
using UnityEngine;

public class ShopController : MonoBehaviour {
	
	public GameObject buttonNoAds;

	public GameObject buttonDoubleMoney;

	public GameObject buttonNoAdsDoubleMoney;

    [SerializeField]
    private FlagToggle[] _Flags;

    private void Awake()
    {
        for (int i = 0; i < _Flags.Length; ++i)
        {
            // The label ID is cast to FlagToggle.FlagType, so the manager must supply at least as
            // many label IDs as there are flags.
            _Flags[i].SetFlag((FlagToggle.FlagType)InGameTSVManager.instance.LabelID(i));
        }
    }

	void FixedUpdate ()
	{
		if (PlayerPrefs.GetInt ("doubleMoneyNoAds", 0) == 1) 
		{
			buttonNoAds.SetActive(false);
			buttonDoubleMoney.SetActive(false);
			buttonNoAdsDoubleMoney.SetActive(false);
		}
		else
		{
			if (PlayerPrefs.GetInt ("noAds", 0) == 1) 
			{
				buttonNoAds.SetActive(false);
				buttonNoAdsDoubleMoney.SetActive(false);
			}

			if (PlayerPrefs.GetInt ("doubleMoney", 0) == 1) 
			{
				buttonDoubleMoney.SetActive(false);
				buttonNoAdsDoubleMoney.SetActive(false);
			}
		}
	}
}
