/*
 * Activates the coin and plays an iTween punch scale of _Punch over _Time seconds.
 */
using UnityEngine;

public class CoinController : MonoBehaviour
{
    [SerializeField]
    private Vector3 _Punch = new Vector3(0.3f, 0.3f, 0f);
    [SerializeField]
    private float _Time = 0.5f;

    public void StartAnimation()
    {
        gameObject.SetActive(true);
        iTween.PunchScale(gameObject, _Punch, _Time);
    }
}
