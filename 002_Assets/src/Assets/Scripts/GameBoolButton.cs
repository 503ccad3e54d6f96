/*
 * Exposes whether a touch is currently held down as a public flag other code can poll.
 */
using System;
using UnityEngine;

public class GameBoolButton : Multitouchable
{
    [NonSerialized]
    public bool isPressed;

    public override void OnTouchDown(Vector3 touchPos)
    {
        this.isPressed = true;
    }

    public override void OnTouchUp()
    {
        this.isPressed = false;
    }
}
