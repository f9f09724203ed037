// Stand-ins for Unity's assets: textures, sprites and asset bundles are blank placeholders, since
// the project ships no art; Resources.Load of a prefab that is not shipped gives null, as Unity does,
// and a text resource the project ships loads as a TextAsset.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>Pixels are not decoded: the texture keeps the image file it was loaded from.</summary>
    public class Texture2D : Texture
    {
        private byte[] image = new byte[0];

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        /// <summary>Keeps the image; a PNG's size is read from its header.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }
            image = data;
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return true;
        }

        /// <summary>The image the texture was loaded from (empty when none was).</summary>
        public byte[] EncodeToPNG()
        {
            return image;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            return sprite;
        }
    }

    public class AssetBundle : Object
    {
        public Object[] LoadAll(Type type)
        {
            return new Object[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public class AssetBundleRequest : YieldInstruction
    {
    }

    public static class Caching
    {
        public static bool ready
        {
            get { return true; }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// The project ships no prefabs, so none is found. The text resources it ships (copied to
        /// Resources/ beside the assemblies, e.g. Unibill's inventory) load as TextAsset: path
        /// names the file without its last extension, as in Unity.
        /// </summary>
        public static Object Load(string path)
        {
            string dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
            if (System.IO.Directory.Exists(dir))
            {
                foreach (string file in System.IO.Directory.GetFiles(dir))
                {
                    if (System.IO.Path.GetFileNameWithoutExtension(file) == path && file.EndsWith(".txt"))
                    {
                        return new TextAsset { name = path, text = System.IO.File.ReadAllText(file) };
                    }
                }
            }
            return null;
        }
    }
}
