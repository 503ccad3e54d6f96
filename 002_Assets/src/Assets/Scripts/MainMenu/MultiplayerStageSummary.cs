/*
 * Fills a two-row multiplayer race result panel each time it is enabled. It first records the
 * local player's race time, car, display name and finish state on Multiplayer.local. It then
 * decides whether the local or the online player goes in the winner row (name1 to time1) and who
 * goes in the loser row (name2 to time2). Finally it writes each player's name, car display name,
 * power and time.
 */
using UnityEngine;

public class MultiplayerStageSummary : MonoBehaviour
{
    [SerializeField]
    public TextMesh name1, motorName1, power1, time1;

    [SerializeField]
    public TextMesh name2, motorName2, power2, time2;
    MultiplayerUser win;
    MultiplayerUser lose;
    [SerializeField]
    public GameObject Logo1;
    [SerializeField]
    public GameObject Blenda1;
    [SerializeField]
    public GameObject Logo2;
    [SerializeField]
    public GameObject Blenda2;
    [SerializeField]
    public Material red;
    [SerializeField]
    public Material green;

    [SerializeField]
    public Sprite winSprite,loseSprite;
    void OnEnable()
    {
        Multiplayer.local.raceTime = GameController.instance.raceTime;
        Multiplayer.local.carID = GarageController.selectedCarIndex;
        Multiplayer.local.setName(LocalizationManager.GetText("you_new"));
        // endRace is 0 when the stage was won and 1 otherwise; the code below reads 0 as finished
        // and any value above 0 as not finished.
        Multiplayer.local.endRace = GameController.instance.StageWon?0:1;

		// Taken when the online endRace is set and above zero and the local stage was lost; here
		// the local player still fills the winner row, both logos get loseSprite and the first
		// row's shade turns red.
		if (Multiplayer.online.endRace != null && Multiplayer.online.endRace>0 && !GameController.instance.StageWon)
        {
            //Local lose
            win = Multiplayer.local;
            lose =  Multiplayer.online;
            Logo2.GetComponent<SpriteRenderer>().sprite = Logo1.GetComponent<SpriteRenderer>().sprite = loseSprite;
            Blenda1.GetComponent<MeshRenderer>().material = red;
        }
        else
        {

            // Local takes the first row if it won with a lower time than the online player (local
            // 52.10, online 55.30, stage won → local wins) or if the online endRace is above zero;
            // otherwise the online player takes it.
            if ((Multiplayer.online.raceTime > GameController.instance.raceTime && GameController.instance.StageWon) || Multiplayer.online.endRace>0)
            {
                win = Multiplayer.local;
                lose = Multiplayer.online;
                //Local win
            }
            else
            {
                //Online win
                lose = Multiplayer.local;
                win = Multiplayer.online;
            }
        }
        name1.text = win.getName();
        // If carID is at or past the end of the car list, the first car's name is shown instead.
        motorName1.text = CarsData.instance.cars.Length <= win.carID.Value ? CarsData.instance.cars[0].displayName : CarsData.instance.cars[win.carID.Value].displayName;
        power1.text = win.power.Value.ToString();
        // Time is shown with two decimals only when endRace is exactly 0, so 52.1 reads "52.10"; a
        // null or nonzero endRace shows "--.--".
        time1.text = (win.endRace==0 && win.endRace!=null) ? win.raceTime.Value.ToString("0.00") : "--.--";

        name2.text = lose.getName();
        motorName2.text = CarsData.instance.cars.Length <= lose.carID.Value? CarsData.instance.cars[0].displayName : CarsData.instance.cars[lose.carID.Value].displayName;
        power2.text = lose.power.Value.ToString();
        time2.text = (lose.endRace==0 && lose.endRace!=null) ? lose.raceTime.Value.ToString("0.00") : "--.--";
    }
}
