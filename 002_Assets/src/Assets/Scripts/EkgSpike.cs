/*
 * Animates a sweep on a per-instance material: "_Fill" rises from 0 to 1, then "_MinX" rises from
 * 0 to 1, and both reset to 0, so at _Speed 1 each phase lasts about one second.
 */
using UnityEngine;

public class EkgSpike : MonoBehaviour
{
    [SerializeField]
    private float _Speed = 1f;
    private float fillRatio;
    private float minX;
    private Material material;

    private void Start()
    {
        // Renderer.material gives this object its own material instance, so other spikes are not
        // affected.
        this.material = GetComponent<SpriteRenderer>().material;
    }

    private void Update()
    {
        this.fillRatio += Time.deltaTime * this._Speed;
        if (this.fillRatio >= 1f)
        {
            this.minX += Time.deltaTime * this._Speed;
            if (this.minX >= 1f)
            {
                this.minX = 0f;
                this.fillRatio = 0f;
            }
        }
        this.material.SetFloat("_Fill", this.fillRatio);
        this.material.SetFloat("_MinX", this.minX);
    }
}
