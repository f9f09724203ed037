// Stand-ins for Unity's rendering components (Camera, Canvas, CanvasGroup, Renderer, Material):
// nothing is drawn; they hold the state the scripts set.
using System;

namespace UnityEngine
{
    public enum FontStyle
    {
        Normal,
        Italic
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first active camera tagged MainCamera, or null when there is none.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    if (((Camera)o).tag == "MainCamera")
                    {
                        return (Camera)o;
                    }
                }
                return null;
            }
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        private Material materialValue;

        public Material material
        {
            get
            {
                if (materialValue == null)
                {
                    materialValue = new Material();
                }
                return materialValue;
            }
            set { materialValue = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }

        internal readonly Type type;
    }
}
