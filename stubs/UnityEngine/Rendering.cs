// Stand-in for Unity (not Unity's code): camera, canvas and texture objects, with no rendering.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour { }

    public class Font : Object { }

    public class Texture2D : Object
    {
        private readonly int width;
        private readonly Color[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        public void Apply()
        {
            // No GPU to upload the pixels to: they stay in memory.
        }
    }

    /// <summary>An orthographic camera looking down +z; its aspect is the screen's.</summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        /// <summary>The first enabled, active camera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.gameObjects)
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.isActiveAndEnabled)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = position - transform.position;
            return new Vector3(p.x / (2 * orthographicSize * aspect) + 0.5f, p.y / (2 * orthographicSize) + 0.5f, p.z);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>A null camera means a screen-space canvas, where world and screen coordinates are the same.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return worldPoint;
            }
            Vector3 viewport = cam.WorldToViewportPoint(worldPoint);
            return new Vector2(viewport.x * Screen.width, viewport.y * Screen.height);
        }

        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam == null)
            {
                return new Ray(screenPos, Vector3.forward);
            }
            Vector3 c = cam.transform.position;
            float height = 2 * cam.orthographicSize;
            Vector3 origin = new Vector3(c.x + (screenPos.x / Screen.width - 0.5f) * height * cam.aspect, c.y + (screenPos.y / Screen.height - 0.5f) * height, c.z);
            return new Ray(origin, Vector3.forward);
        }
    }
}
