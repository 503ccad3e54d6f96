/*
 * Shows one reward box. Init fills the label from the first nonzero value among the soft amount,
 * hard amount and car id, then clones the named graphic from the shared reward map into content.
 * PlayAnim chooses a clip in the same order, a premium reward overrides it, and disabling the
 * object stops the animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLevelSpinBox : MonoBehaviour
{
	public TextMesh rewardAmmountLabel;
	public SpriteRenderer rewardGraf;

	public int id;
	public int softAmmount;
	public int hardAmmount;
	public int carId;
	public string grafId;
	public GameObject softIcon;
	public GameObject hardIcon;
	public GameObject content;

	public Animation anim;
	public AnimationClip softAnimClip;
	public AnimationClip hardAnimClip;
	public AnimationClip carAnimClip;
	public AnimationClip goldAnimClip;
	
	public void Init ()
	{
		if (softAmmount != 0) {
			rewardAmmountLabel.text = softAmmount.ToString ();
			softIcon.SetActive (true);
		} else if (hardAmmount != 0) {
			rewardAmmountLabel.text = hardAmmount.ToString ();	
			hardIcon.SetActive (true);
		} else if (carId != 0) {
			rewardAmmountLabel.text = GetCarName (carId);
		} 
		
		PlayerLevelRewardGrafMap playerLevelRewardGrafMap = PlayerLevelRewardGrafMap.CreatePlayerLevelRewardGrafMap();
		
		// Setting parent keeps the world position, so the clone's local position is saved and
		// restored to keep the prefab's offset relative to content.
		GameObject graf = Instantiate (playerLevelRewardGrafMap.GetGraf(grafId)) as GameObject;
		Vector3 position = graf.transform.localPosition;
		graf.transform.parent = content.transform;
		graf.transform.localPosition = position;
		graf.SetActive (true);
	}
	
	string GetCarName (int selectedCarIndex)
	{
		// carId is used directly as an index into the cars list.
		return CarsData.instance.cars [selectedCarIndex].displayName;
	}

	public void PlayAnim(bool isPremium)
	{
		anim.enabled = true;
		
		if (softAmmount > 0)
		{
			anim.clip = softAnimClip;
		}
		else if (hardAmmount > 0)
		{
			anim.clip = hardAnimClip;
		}
		else if (carId > 0)
		{
			anim.clip = carAnimClip;
		}
		
		if (isPremium)
		{
			// Applied last, so the gold clip wins over any type-based clip.
			anim.clip = goldAnimClip;
		}

		anim.Play ();
	}

	public void OnDisable()
	{
		anim.Stop ();
	}
}
