// Stand-in for Unity's UnityEngine.Rect (engine not available here): 2D rectangle value type.
namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        // Setting min keeps max where it was, as Unity's does.
        public Vector2 min
        {
            get { return new Vector2(x, y); }
            set { width += x - value.x; height += y - value.y; x = value.x; y = value.y; }
        }
        public Vector2 max
        {
            get { return new Vector2(x + width, y + height); }
            set { width = value.x - x; height = value.y - y; }
        }
    }
}
