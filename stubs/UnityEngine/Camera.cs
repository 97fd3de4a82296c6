// Stand-in for Unity's Camera: an orthographic camera on a 720x1280 screen, origin bottom-left, 100 pixels a world unit,
// so the view spans x -3.6..3.6 and y -6.4..6.4: the food in the middle, the ant ring (radius 6) at the edges, (-4, 5) out of view.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float PixelsPerUnit = 100;

        public static Camera main => Find<Camera>(c => c.enabled && c.CompareTag("MainCamera"));

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) / PixelsPerUnit + c.x, (p.y - Screen.height / 2f) / PixelsPerUnit + c.y, p.z);
        }
    }
}
