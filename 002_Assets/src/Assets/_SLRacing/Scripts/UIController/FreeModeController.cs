/*
 * Shows the saved best scores for the three free modes. Before the first race it shows the hand
 * hint and disables the mode buttons.
 */
using UnityEngine;

public class FreeModeController : MonoBehaviour {
	
	public TextMesh oneWayScoreText;
	public TextMesh twoWayScoreText;
	public TextMesh timeScoreText;
	
	[SerializeField]
	Collider[] _Buttons;

	[SerializeField]
	GameObject _Hand;
	
	void Start()
	{
		// A missing key reads as 0.
		oneWayScoreText.text = PlayerPrefs.GetInt("scoreOneWay",0).ToString();
		twoWayScoreText.text = PlayerPrefs.GetInt("scoreTwoWay",0).ToString();
		timeScoreText.text = PlayerPrefs.GetInt("scoreTime",0).ToString();
		Vector3 pos;
		
		if(Global.RacesPlayed == 0)
		{
			pos = Vector3.zero;
			_Hand.SetActive(true);
			for(int i = 0; i < _Buttons.Length; i++)
			{
				pos = _Buttons[i].transform.parent.localPosition;
				// Each button's parent is set to local z 100 and its collider is switched off, so
				// the button can't be tapped.
				pos.z = 100;
				_Buttons[i].transform.parent.localPosition = pos;
				_Buttons[i].enabled = false;
			}
		}
		
	}
}
