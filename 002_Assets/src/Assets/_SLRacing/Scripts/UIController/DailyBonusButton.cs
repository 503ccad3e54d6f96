/*
 * Drives one day's tile in the daily bonus view. SetActive shows the active-state objects and
 * decides whether a tap claims the reward through the controller. SetUsed shows the used-state
 * objects and fades the tile's sprites and texts.
 */
using UnityEngine;

public class DailyBonusButton : Touchable {

	public DailyBonusController dailyBonusController;
    
    public GameObject[] usedObjects;
    public GameObject[] activeObjects;
    
    public SpriteRenderer[] spriteRenderers;

    public TextMesh rewardText;
    public TextMesh dayText;

    public SpriteRenderer rewardSprite;

	private bool active;
	
    
    public override void OnTouchUp()
    {
		// A tap does nothing unless SetActive(true) was the last call.
		if(active)
        	dailyBonusController.ClaimReward();
    }

    public void SetUsed(bool value)
    {       
		for(int i = 0; i < usedObjects.Length; i++)
		{
			usedObjects[i].SetActive(value);	
		}
	
		// Only true changes colors, setting alpha to 0.5; false does not restore full alpha.
		if (value)
		{
			for (int i = 0; i < spriteRenderers.Length; i++)
				spriteRenderers[i].color = new Color(spriteRenderers[i].color.r, spriteRenderers[i].color.g, spriteRenderers[i].color.b, 0.5f);

			rewardText.color = new Color(rewardText.color.r, rewardText.color.g, rewardText.color.b, 0.5f);
			dayText.color = new Color(dayText.color.r, dayText.color.g, dayText.color.b, 0.5f);
		}
    }
    

    public void SetActive(bool value)
    {
		for(int i = 0; i < activeObjects.Length; i++)
		{
			activeObjects[i].SetActive(value);	
		}
		
		active = value;
	}
}
