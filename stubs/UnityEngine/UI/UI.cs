// Stand-in for Unity's UnityEngine.UI (engine not available here): Text, Image, ScrollRect.
// Nothing is drawn; each keeps what is set. No Button here: Button is the game's own class.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Text : UIBehaviour
    {
        public string text = "";
        public Font font;
    }

    public class Image : UIBehaviour
    {
        public Sprite sprite;
    }

    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition;
    }
}
