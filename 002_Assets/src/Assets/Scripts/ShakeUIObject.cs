/*
 * Rocks the object about its local z axis while enabled: every 1.5 seconds a coroutine swings it
 * through one sine cycle, and disabling stops the repeats and zeroes the rotation.
 */
using UnityEngine;
using System.Collections;

public class ShakeUIObject : MonoBehaviour
{
    private Vector3 _StartPos;

    void OnEnable()
    {
        InvokeRepeating("Shake", 0f, 1.5f);
    }

    void OnDisable()
    {
        CancelInvoke("Shake");
        transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    public void Shake()
    {
        if(gameObject.activeSelf)
           StartCoroutine(MoveAndShake());
    }

    IEnumerator MoveAndShake()
    {
       yield return StartCoroutine( Shaking(gameObject.transform));
    }

    IEnumerator Shaking(Transform trans,float angle = 3f, float time = 1f)
    {
        Quaternion originalRot = trans.localRotation;
        Vector3 originalEuler = originalRot.eulerAngles;

        float t = 0f; 

        while( t<(Mathf.PI*2))
        {
            // The phase covers 2π in time seconds; at 60 fps with time 1, each frame adds about
            // 0.105 radians.
            t += ((Mathf.PI * 2) / time) * Time.deltaTime;
            originalEuler.z = Mathf.Sin(t) * angle;
            originalRot.eulerAngles = originalEuler;
            trans.localRotation = originalRot;

            yield return null;
        }
        
    }
}
