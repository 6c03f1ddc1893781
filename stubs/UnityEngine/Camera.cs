// Stand-in for Unity's UnityEngine.Camera: an orthographic camera looking along +z; its transform position is the view centre,
// orthographicSize is half the view height in world units, and the screen is Screen.width x Screen.height pixels (origin bottom left).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;

        public float orthographicSize { get; set; } = 5f;

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        // The first active camera whose game object is tagged "MainCamera", else the first active camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Engine.liveCameras())
                {
                    if (!c.enabled || !c.m_GameObject.activeInHierarchy) continue;
                    if (c.m_GameObject.tag == "MainCamera") return c;
                    if (first is null) first = c;
                }
                return first;
            }
        }

        private float unitsPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        // z of the answer: the camera's z plus the given z (distance in front of the camera), as Unity.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            float k = unitsPerPixel;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * k, centre.y + (position.y - Screen.height / 2f) * k, centre.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            float k = unitsPerPixel;
            return new Vector3((position.x - centre.x) / k + Screen.width / 2f, (position.y - centre.y) / k + Screen.height / 2f, position.z - centre.z);
        }

        // From the world point under the pixel, at the camera's z, along +z.
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), new Vector3(0f, 0f, 1f));
        }
    }
}
