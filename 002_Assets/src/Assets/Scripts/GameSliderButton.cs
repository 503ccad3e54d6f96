using UnityEngine;

/// <summary>
/// Drag handle for a Slider: pressing sets slider.dragging, dragging follows the touch's x through
/// the interface camera, and releasing calls SetNewValue.
/// </summary>
public class GameSliderButton : Multitouchable
{
    public Slider slider;

    public override void OnTouchDown(Vector3 position)
    {
        this.slider.dragging = true;
    }

    public override void OnTouchUp()
    {
        this.slider.SetNewValue();
    }

    public override void OnTouchDrag(Vector3 touchPosition)
    {
        Vector3 worldPoint = MultiTouchManager.instance.interfaceCamera.ScreenToWorldPoint(touchPosition);
        // Only x follows the touch; y and z are kept.
        transform.position = new Vector3(worldPoint.x, transform.position.y, transform.position.z);
    }
}
