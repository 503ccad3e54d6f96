/*
 * Spreads the lane transforms evenly along local z by a scene-specific width, centred on the third
 * one, and passes that width to multiplayer settings when online.
 */
using UnityEngine;

public class LinesController : MonoBehaviour 
{
	[SerializeField]
	private Transform[] _Lines;
	Vector3 _Position = Vector3.zero;

    float _LineWidth;
    
	void Start() 
	{
		_LineWidth = InGameTSVManager.instance.LineWidth((int)Global.sceneType);

		if(Multiplayer.online != null)
		{
			Multiplayer.PinSettings.setlineWidth(_LineWidth);
		}

		for (int index = 0; index < _Lines.Length; ++index)
		{
			_Position = _Lines[index].localPosition;
			_Position.z = (index - 2) * _LineWidth;
			_Lines[index].localPosition = _Position;
		}
	}
}
