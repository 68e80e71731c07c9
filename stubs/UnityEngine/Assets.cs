// Stand-in for the engine's renderers, colliders and assets: Renderer, Collider, BoxCollider, Material,
// Texture, Texture2D. They hold the values the game sets and reads; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material materialValue;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get { return materialValue ??= new Material(); }
            set { materialValue = value; }
        }

        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        public Vector3 center { get; set; }
    }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, float> floats = new System.Collections.Generic.Dictionary<string, float>();

        public Vector2 mainTextureOffset { get; set; }

        public void SetFloat(string propertyName, float value)
        {
            floats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            return floats.TryGetValue(propertyName, out float value) ? value : 0;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5
    }

    public sealed class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }
    }
}
