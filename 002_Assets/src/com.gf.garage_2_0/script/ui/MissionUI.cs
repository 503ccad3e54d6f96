/*
 * Fills one mission row with a label, a value/condition progress text, a tick shown once value
 * reaches condition, and an icon.
 */
using UnityEngine;

	public class MissionUI : MonoBehaviour
	{
		[SerializeField]
		TextMesh _Name;
		[SerializeField]
		TextMesh _Progress;
		[SerializeField]
		GameObject _Tick;
		[SerializeField]
		SpriteRenderer _Sprite;

		[SerializeField]
		GameObject bg;
		
		public MissionType missionType;

		
		public void Set( string name, int condition, int value, Sprite sprite )
		{
			if( sprite != null ) {
				_Sprite.sprite =  sprite;
			}

			_Name.text = name;
			SetProgress(value,condition);
		}

		public void Set( string name, float condition, float value, Sprite sprite )
		{
			// Rounds both numbers to ints, so 2.6 of 4.4 shows "3/4".
			Set( name, Mathf.RoundToInt( condition ), Mathf.RoundToInt( value ), sprite );
		}

		public void Set(float condition, float value, Sprite sprite,MissionType _missionType)
		{
			// Only these four types set the label; any other type keeps the previous text.
			switch(_missionType)
			{
			case MissionType.ONE_WHEEL:_Name.text = LocalizationManager.GetText("gameplay_missions_oneWheel");break;
			case MissionType.OVERTAKE:_Name.text = LocalizationManager.GetText("gameplay_missions_overtake");break;
			case MissionType.WRONG_WAY:_Name.text = LocalizationManager.GetText("gameplay_missions_wrongWay");break;
			case MissionType.AI:
				_Name.text = LocalizationManager.GetText("opponent_quest_daily");
				// The AI layout shifts the icon to x 293.8 and hides progress and tick; the other
				// cases do not reset these.
				var localPos=_Sprite.transform.localPosition;
				localPos.x=293.8f;
				_Sprite.transform.localPosition=localPos;

				_Progress.gameObject.SetActive(false);
			    _Tick.gameObject.SetActive(false);
				break;
			}

			missionType=_missionType;
			_Sprite.sprite=sprite;
			
			// Floats print as given, so 2.5 of 5 shows "2.5/5"; the tick is set after the switch
			// for every type, AI included.
			_Progress.text = string.Format("{0}/{1}", value,   condition);
			_Tick.SetActive( value >= condition );
		}
		
		public void SetProgress( int value, int condition )
		{	
			_Progress.text = string.Format("{0}/{1}", value,   condition);
			_Tick.SetActive( value >= condition );
		}
	}
