// Stand-in for the Unity engine API (nothing is drawn): renderers, materials and sprites as plain data that the game's scripts and the host read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public Material sharedMaterial;

        // The renderer's own copy of its material, made on first use, so that changing it leaves other users of the shared one alone.
        public Material material
        {
            get
            {
                if (sharedMaterial == null || sharedMaterial.owner != this)
                {
                    sharedMaterial = sharedMaterial == null ? new Material("Default-Material") : new Material(sharedMaterial);
                    sharedMaterial.owner = this;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public List<Vector3> positions = new List<Vector3> { Vector3.zero, Vector3.zero };

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Material : Object
    {
        internal Renderer owner;
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name + " (Instance)";
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public void SetTextureOffset(string property, Vector2 offset) => offsets[property] = offset;
        public Vector2 GetTextureOffset(string property) => offsets.TryGetValue(property, out Vector2 o) ? o : Vector2.zero;
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    // A blank placeholder for a picture: a name and a size in pixels.
    public class Sprite : Object
    {
        public Vector2 size;

        public Sprite(string name, float width, float height)
        {
            this.name = name;
            size = new Vector2(width, height);
        }
    }

    public class Canvas : Behaviour
    {
    }
}
