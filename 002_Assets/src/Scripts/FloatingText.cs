/*
 * Moves a text object upward at speed units per second and hides its renderers while the game is
 * paused. It fades out over the second half of timeLife, then destroys itself. Start applies
 * _Color once, so SetColor only takes effect if called before Start.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour
{
    public float speed;

    public float timeLife;

    public TextMesh textMesh;

    private float time;

    private Renderer[] renderers;

    private Color _Color = Color.white;

    private void Start()
    {
        time = timeLife;
        renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer textRenderer in renderers)
        {
            textRenderer.material.color = _Color;
        }
    }

    public void SetColor(Color color)
    {
        _Color = color;
    }

    private void Update()
    {
        foreach (Renderer textRenderer in renderers)
        {
            textRenderer.enabled = !GameController.instance.isPaused;
        }
        transform.position = new Vector3(transform.position.x, transform.position.y + speed * Time.deltaTime, transform.position.z);
        time -= Time.deltaTime;
        if (time <= 0f)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
        // Alpha falls linearly from 1 at half life to 0 at the end. For example, with timeLife 2
        // and time 0.5, alpha is 0.5. Only alpha changes, so the tint set in Start is kept.
        if (time <= timeLife / 2f)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                Color color = renderers[i].material.color;
                color.a = time / timeLife * 2f;
                renderers[i].material.color = color;
            }
        }
    }
}
