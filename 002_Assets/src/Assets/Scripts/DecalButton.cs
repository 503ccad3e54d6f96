/*
 * Turns horizontal drags into garage button scrolling; releasing the touch does nothing.
 */
using UnityEngine;

public class DecalButton : LockButton
{
    private const float maxTime = 0.25f;
    public GarageController garage;
    private float time;
    private Vector2 lastPos;

    public override void OnTouchUp()
    {
    }

    public override void OnTouchDown(Vector2 touchPosition)
    {
        this.time = 0f;
        this.lastPos = touchPosition;
    }

    public override void OnTouchDrag(Vector2 touchPosition)
    {
        // Passes old minus new x, so dragging right by 10 sends -10; lastPos then advances so each
        // call sends only the latest step.
        this.garage.MoveButtons(this.lastPos.x - touchPosition.x);
        this.lastPos = touchPosition;
    }

    private void Update()
    {
        this.time += Time.deltaTime;
    }
}
