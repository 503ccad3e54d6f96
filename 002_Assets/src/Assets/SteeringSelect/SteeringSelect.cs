/*
 * Each Select method stores a steering mode with acceleration 0 in PlayerPrefs, and StartGame
 * reads them back to configure the player, end the menu tutorial, start the tutorial and hide this
 * selector.
 */
using UnityEngine;

public class SteeringSelect : MonoBehaviour{
	private void SelectSwipe(){
		PlayerPrefs.SetInt("steering", 2);
		PlayerPrefs.SetInt("acceleration", 0);
		StartGame();
	}

	private void SelectButtons(){
		PlayerPrefs.SetInt("steering", 1);
		PlayerPrefs.SetInt("acceleration", 0);
		StartGame();
	}

	private void SelectTilt(){
		PlayerPrefs.SetInt("steering", 0);
		PlayerPrefs.SetInt("acceleration", 0);
		StartGame();
	}

	private void StartGame(){
		int steering = PlayerPrefs.GetInt("steering");
		int acceleration = PlayerPrefs.GetInt("acceleration");

		GameController.instance.playerObj.autoAcceleration = acceleration == 0;
		// Only steering 0 turns on tilt, so modes 1 and 2 act the same here.
		GameController.instance.playerObj.tiltSteering = steering == 0;
		Global.menuTutorialRunning = false;
		GameInterface.instance.EnableInterface();

		GameInterface.instance.tutorialController.StartTutorial();
		TutorialController.steeringChosen = true;
		gameObject.SetActive(false);
	}
}
