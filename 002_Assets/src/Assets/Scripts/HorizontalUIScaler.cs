using UnityEngine;

/// <summary>
/// Stretches x once at Awake by Device.UIRange / designRatio; for example, a UIRange of 2.0
/// multiplies x by 1.5.
/// </summary>
public class HorizontalUIScaler : MonoBehaviour
{
    public float designRatio = 1.3333334f;

    private void Awake()
    {
        Vector3 localScale = transform.localScale;
        localScale.x *= Device.UIRange / this.designRatio;
        transform.localScale = localScale;
    }
}
