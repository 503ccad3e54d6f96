/*
 * Keeps a static registry of oil well animators so PlayAnimations can pause or resume them all at
 * once by setting speed to 0 or 1. Each instance registers once GameController exists and
 * unregisters on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OilWellAnimatorController : MonoBehaviour {

    [SerializeField] Animator _Animator;

    static List<Animator> _Animators = new List<Animator>();

    // Use this for initialization
    void Awake ()
    {
        if(_Animator == null)
        {
            _Animator = GetComponent<Animator>();
        }
      
    }

    IEnumerator Start()
    {
        while (_Animator == null || GameController.instance == null)
        {
            yield return null;
        }

        // The Contains check prevents duplicate entries.
        if(_Animators.Contains(_Animator) == false)
        {
            _Animators.Add(_Animator);
        }
    }

    void OnDestroy()
    {
        _Animators.Remove(_Animator);
    }

    //	simply play or pause the animation
    public static void PlayAnimations(bool state)
    {
        foreach(Animator animator in _Animators)
        {
            animator.speed = state ? 1f : 0f;
        }
    }
}
