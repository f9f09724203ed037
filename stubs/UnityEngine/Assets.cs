// Stand-ins for Unity's assets: textures, sprites and asset bundles are blank placeholders, since
// the project ships no art; Resources.Load of a prefab that is not shipped gives null, as Unity does.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class AssetBundle : Object
    {
    }
}
