/*
 * Drives one leaderboard row. It finds its child renderers and texts by name on Awake, then shows
 * a rank, a rank badge, a name with score and an optional avatar. Select switches the highlight
 * and the collider together, so only a selected row takes touches and opens the player profile.
 */
using UnityEngine;

public class FieldUI : MonoBehaviour
{
    [SerializeField]
    private Color[] _Colors;
    [SerializeField]
    private Sprite[] _PositionSprites;
    [SerializeField]
    private SpriteRenderer avatar_img;
    [SerializeField]
    private SpriteRenderer leader_img;
    [SerializeField]
    private TextMesh name_txt;
    [SerializeField]
    private TextMesh position_txt;
    [SerializeField]
    private GameObject selection;
    private bool _Initialized;

    private void Awake()
    {
        this._Initialized = false;
        this.Init();
    }

    public void UpdateField(string playername, int score, int rank)
    {
        // Length is counted on the plain score digits, while the text shows N0 with group
        // separators. Example: score 1500 (4 digits) with a 20-character name gives 24 > 23, so
        // the name is cut to 18 characters plus "...".
        int length = score.ToString().Length;
        if (playername.Length + length > 23)
        {
            playername = playername.Substring(0, 22 - length) + "...";
        }
        // Rank 0 is shown as "-" and uses badge 0; ranks of 4 and above share badge 4, and
        // negatives clamp to 0.
        this.position_txt.text = ((rank != 0) ? rank.ToString() : "-");
        this.leader_img.sprite = this._PositionSprites[Mathf.Clamp(rank, 0, 4)];
        this.name_txt.text = playername + ((score > 0) ? (" - " + score.ToString("N0")) : string.Empty);
    }

    public void Select(bool enabled)
    {
        this.selection.SetActive(enabled);
        GetComponent<BoxCollider>().enabled = enabled;
        // Unselected rows use an orange name color instead of white.
        this.name_txt.color = (enabled ? Color.white : new Color(0.88f, 0.51f, 0.07f));
    }

    public void UpdateAvatar(Texture2D image)
    {
        // A null image is ignored, so the avatar keeps its previous state; a loaded image gets a
        // centered pivot at 2 pixels per unit and is also added to the shared avatar cache.
        if (image != null)
        {
            this.avatar_img.enabled = true;
            this.avatar_img.sprite = Sprite.Create(image, new Rect(0f, 0f, image.width, image.height), new Vector2(0.5f, 0.5f), 2f);
            AvatarsCache.Instance.AddAvatar(image);
        }
    }

    public void HideAvatar()
    {
        this.avatar_img.enabled = false;
    }

    public void ShowPlayer()
    {
        if (!this.selection.activeInHierarchy)
        {
            return;
        }
        LeaderboardUI.instance.ShowPlayerProfile();
    }

    private void Init()
    {
        // Overrides any serialized references with children found by exact name; a missing child
        // makes this throw.
        this.avatar_img = transform.FindChild("avatar_img").GetComponent<SpriteRenderer>();
        this.leader_img = transform.FindChild("leader_img").GetComponent<SpriteRenderer>();
        this.name_txt = transform.FindChild("name_txt").GetComponent<TextMesh>();
        this.position_txt = transform.FindChild("position_txt").GetComponent<TextMesh>();
        this.selection = transform.FindChild("selection").gameObject;
        this._Initialized = true;
    }

    public bool IsInitialized
    {
        get
        {
            return this._Initialized;
        }
    }
}
