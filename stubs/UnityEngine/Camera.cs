// Stand-in for Unity's Screen and Camera: a fixed 1280x720 screen seen by an orthographic camera looking down +z.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        /// <summary>
        /// Here, and in WorldToScreenPoint, the camera's rotation is ignored and an orthographic
        /// view is assumed; Unity's uses the camera's full view and projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (s.x - Screen.width / 2f) * UnitsPerPixel, p.y + (s.y - Screen.height / 2f) * UnitsPerPixel, s.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3((w.x - p.x) / UnitsPerPixel + Screen.width / 2f, (w.y - p.y) / UnitsPerPixel + Screen.height / 2f, w.z - p.z);
        }
    }
}
