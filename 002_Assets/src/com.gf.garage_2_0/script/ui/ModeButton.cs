/*
 * Records this button's play mode in Global on touch release and opens a menu.
 */
using UnityEngine;

	public class ModeButton : Touchable
	{
		public MenuController menuController;
		
		public FreeModeController gameModeController;
		public Global.PlayModeType playModeType;
		
		public override void OnTouchUp ()
		{
			// Free mode opens free ride; any other mode, scene selection.
			if(playModeType== Global.PlayModeType.free_mode)
			{
				Global.playModeType=playModeType;
				menuController.OpenFreeRide();
			}
			else
			{
				Global.playModeType= playModeType;
				menuController.OpenSceneSelect();
			}
		}

	}
