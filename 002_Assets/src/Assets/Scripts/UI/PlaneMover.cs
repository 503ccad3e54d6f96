/*
 * Keeps this object at a fixed x offset from a camera each frame and shifts its height, and
 * optionally its z, by the world bend read from CurveWorldManager. Start caches the transforms and
 * the starting position that LateUpdate then uses.
 */
using UnityEngine;

public class PlaneMover : MonoBehaviour {

	[SerializeField]
	private Camera _Camera;

	[SerializeField]
	private bool _MoveLR;

	[SerializeField]
	private float _MoveLRFactor = -0.05f;

	[SerializeField]
	private float _MoveUDFactor = -30.0f;

	[SerializeField]
	private float _Offset = 179.0f;

	private Transform _Trans;
	private Transform _CamTrans;

	[SerializeField]
	private Vector3 _InitPos;

	private Vector3 _CurrentBend;

	void Start ()
	{

		if(_Camera == null)
		{
			_Camera = GameController.instance.carCamera.GetComponent<Camera>();
		}
		_Trans = transform;
		_CamTrans = _Camera.transform;

		_InitPos = _Trans.position;

	}


	void LateUpdate ()
	{
		_CurrentBend = CurveWorldManager.Instance.CurrentBend;

		// Example: with _MoveUDFactor -30 and a bend y of 0.1, y sits 3 below the start height; z
		// moves only when _MoveLR is set and is held within -100 to 100.
		_Trans.position = new Vector3(_CamTrans.position.x + _Offset, _InitPos.y + _CurrentBend.y * _MoveUDFactor,
		                              _MoveLR == false ? _Trans.position.z : Mathf.Clamp(_Trans.position.z + _CurrentBend.x * _MoveLRFactor, -100.0f, 100.0f));
	}
}
