/*
 * Shows the current stage's three-star reward and either the multiplayer object or the free-bike
 * info. It also slides its panel and then refreshes or hides the multiplayer stage UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageMenuBottom : MonoBehaviour {
	
	[SerializeField] Text _3StarsReward;
	[SerializeField] SlidingPanelByPivot _slidePanel;
	public GameObject multiplayer;
	public GameObject freeBikeInfo;
	
	
	public void UpdateReward() {
		// The two objects always take opposite states, following the stage's freeBike object.
		multiplayer.SetActive(!StageController._CurrentStageController.freeBike.activeSelf);
		freeBikeInfo.SetActive(StageController._CurrentStageController.freeBike.activeSelf);
		_3StarsReward.text = InGameTSVManager.instance.GetReward(StageController.s_currentStageID, 3).ToString();
	}
	
	public void Show(bool show, bool instant = false) {
		_slidePanel.Slide(show, instant);
		if (Multiplayer.isStoryMode)
		{
			MultiplayerStage.RefreshUI();
		}
		else
		{
			MultiplayerStage.Instance.Hide();
		}
	}
}
