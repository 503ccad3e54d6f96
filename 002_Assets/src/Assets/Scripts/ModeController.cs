/*
 * Shows story progress as "done/total" on each enable. When no races have been played, Start shows
 * a hand and, for every button, moves its parent to local z 100 and disables its collider.
 */
using UnityEngine; 

public class ModeController : MonoBehaviour {

	public TextMesh storyProgress;

	[SerializeField]
	private Collider[] _Buttons;

	[SerializeField]
	private GameObject _Hand;

	void OnEnable ()
	{
		// For example, progress 3 out of 20 stages displays "3/20".
		storyProgress.text = string.Format ("{0}/{1}", PlayerPrefs.GetInt ("storyProgress", 0), InGameTSVManager.instance.StagesCount);
	}

	void Start()
	{
		if (Global.RacesPlayed == 0) 
		{
			Vector3 pos = Vector3.zero;

			_Hand.SetActive (true);
			for (int count = 0; count < _Buttons.Length; ++count) 
			{
				pos = _Buttons [count].transform.parent.localPosition;
				pos.z = 100.0f;
				_Buttons [count].transform.parent.localPosition = pos;

				_Buttons[count].enabled = false;
			}
		}
	}
}
