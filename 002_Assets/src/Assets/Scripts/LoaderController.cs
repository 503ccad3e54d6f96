/*
 * Spins a loading object and, if a text is assigned, cycles a translated caption with zero to
 * three dots every DOT_DELAY seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoaderController : MonoBehaviour {
    public GameObject loadingObject;
    public TextMesh loadingText;
    private float speed = 200f;
    private float delay = DOT_DELAY;
    private int counter;
    private string dots = string.Empty;
    void Awake() {

    }
    void Update() {
        Vector3 localEulerAngles = this.loadingObject.transform.localEulerAngles;
        localEulerAngles.z -= this.speed * Time.deltaTime;
        this.loadingObject.transform.localEulerAngles = localEulerAngles;

        if (loadingText == null)
            return;
        this.delay -= Time.deltaTime;
        // Each tick advances the counter 1, 2, 3, 0, so the caption shows ".", "..", "...", then
        // no dots.
        if (this.delay < Mathf.Epsilon) {
            this.counter++;
            if (this.counter > 3) {
                this.counter = 0;
            }
            this.dots = string.Empty;
            for (int i = 0; i < this.counter; i++) {
                this.dots += ".";
            }
            this.loadingText.text = Translations.Get("updating_leadeboard") + dots;
            this.delay = DOT_DELAY;
        }
    }
    public static readonly float DOT_DELAY = 0.5f;
}
