// Stand-in for Unity's renderers and TextMesh (engine not available here): Renderer, MeshRenderer,
// SpriteRenderer, TextMesh. Nothing is drawn; each keeps what is set (enabled, materials, sprite, text, color).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared;
        int instancedFor;
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        public Material[] sharedMaterials
        {
            get { return shared ?? (shared = new[] { new Material() }); }
            set { shared = value; instancedFor = 0; }
        }

        // Like Unity, the first read of material(s) gives this renderer (and not a copy made of it) its own
        // copies of the shared materials, which then become its shared ones.
        public Material[] materials
        {
            get
            {
                if (instancedFor != GetInstanceID())
                {
                    shared = Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m));
                    instancedFor = GetInstanceID();
                }
                return shared;
            }
            set { shared = value; instancedFor = GetInstanceID(); }
        }
        public Material material { get { return materials[0]; } set { materials = new[] { value }; } }

        // The world box of a unit mesh under this transform.
        public Bounds bounds
        {
            get
            {
                // Rotation is ignored here; Unity's box encloses the rotated mesh.
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public Font font;
    }
}
