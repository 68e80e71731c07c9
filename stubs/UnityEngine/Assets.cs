// Stand-in for the engine's renderers, colliders, scene components and assets (Renderer, MeshRenderer,
// SpriteRenderer, LineRenderer, MeshFilter, TextMesh, Collider, BoxCollider, Animation, Camera, Material,
// Texture, Texture2D, Sprite, AudioClip, AssetBundle). They hold the values the game sets and reads;
// nothing is drawn or played.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material materialValue;

        public Material material
        {
            get { return materialValue ??= new Material(); }
            set { materialValue = value; }
        }

        /// <summary>
        /// Here sharedMaterial is the same object as material, unlike Unity, where reading material
        /// gives the renderer its own copy of the shared one.
        /// </summary>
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

        public Texture mainTexture { get; set; }

        public Vector2 mainTextureOffset { get; set; }

        public void SetFloat(string propertyName, float value)
        {
            floats[propertyName] = value;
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
        byte[] encoded;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        // Reads the size from PNG or JPEG data; the pixels are not decoded.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = bigEndian(data, 16, 4);
                height = bigEndian(data, 20, 4);
                encoded = data;
                return true;
            }
            for (int i = 2; data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length; i += 2 + bigEndian(data, i + 2, 2))
            {
                if (data[i] != 0xFF) return false;
                byte marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = bigEndian(data, i + 5, 2);
                    width = bigEndian(data, i + 7, 2);
                    encoded = data;
                    return true;
                }
            }
            return false;
        }

        static int bigEndian(byte[] data, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++) value = value << 8 | data[offset + i];
            return value;
        }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            return true;
        }

        /// <summary>
        /// Empty in this stub, so no pixels reach the texture, unlike Unity, which copies them from
        /// the screen.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
        }

        public void Apply()
        {
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Vector2 pivot { get; private set; }

        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public void SetVertexCount(int count)
        {
            System.Array.Resize(ref positions, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public class MeshFilter : Component
    {
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class Animation : Behaviour
    {
    }

    public class Camera : Behaviour
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AssetBundle : Object
    {
        /// <summary>
        /// The argument is ignored here and only the bundle is marked destroyed, whereas Unity
        /// given true also unloads the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            destroyed = true;
        }
    }
}
