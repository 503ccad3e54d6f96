/*
 * Each enable fills in the selected car's name and power and the race time to two decimals,
 * showing --.-- when the stage was not won.
 */
using UnityEngine;

public class SingleStageSummary : MonoBehaviour 
{
	[SerializeField] public TextMesh motorName;
	[SerializeField] public TextMesh power;
	[SerializeField] public TextMesh time;

	void OnEnable()
	{
		power.text = InGameTSVManager.instance.GetCarPower(GarageController.selectedCarIndex, GarageController.CurrentCarInfo.speed).ToString();
		time.text = GameController.instance.StageWon ? GameController.instance.raceTime.ToString("0.00") : "--.--";
		motorName.text = CarsData.instance.cars[GarageController.selectedCarIndex].displayName;
	}
}
