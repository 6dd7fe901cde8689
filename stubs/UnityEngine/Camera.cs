// Stand-in for UnityEngine: Camera (orthographic, 100 pixels per world unit, screen centre = camera position).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private const float PixelsPerUnit = 100f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.s_objects)
                {
                    if (go.tag == "MainCamera" && !go.m_destroyed && go.activeInHierarchy)
                    {
                        Camera cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled)
                        {
                            return cam;
                        }
                    }
                }
                // With no camera found this stub creates one, where Unity returns null.
                var created = new GameObject("Main Camera");
                created.tag = "MainCamera";
                created.transform.position = new Vector3(0f, 0f, -10f);
                return created.AddComponent<Camera>();
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            // Unity derives this scale from the camera's projection and size, not from a fixed
            // constant.
            return new Vector3(cam.x + (position.x - Screen.width / 2f) / PixelsPerUnit,
                cam.y + (position.y - Screen.height / 2f) / PixelsPerUnit, cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3((position.x - cam.x) * PixelsPerUnit + Screen.width / 2f,
                (position.y - cam.y) * PixelsPerUnit + Screen.height / 2f, position.z - cam.z);
        }
    }
}
