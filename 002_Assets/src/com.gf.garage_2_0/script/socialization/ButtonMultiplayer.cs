/*
 * On release, sets the multiplayer tier to the current stage ID plus one, then plays the stage.
 */
using UnityEngine;

	public class ButtonMultiplayer : Touchable {
		public static ButtonMultiplayer Instance;

		void Awake()
		{
			Instance = this;
		}

		public override void OnTouchUp()
		{
			MultiplayerStage.SelectedTier = StageController.s_currentStageID + 1;
			StageController.s_StageMenu.PlayStage();
		}
	}
