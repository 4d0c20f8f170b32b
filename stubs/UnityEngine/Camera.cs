// Stand-in for Unity's Camera: orthographic, on a 1280x720 screen, looking along +z (engine not rebuilt here)
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();
        float? m_aspect;

        public Camera() { all.Add(this); }

        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public float aspect { get => m_aspect ?? Screen.width / (float)Screen.height; set => m_aspect = value; }

        // The first enabled camera of an active object named "Main Camera", else the first one;
        // with none at all, the scene's "Main Camera" is made blank like any object a scene would hold.
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                Camera first = null;
                foreach (var c in all)
                {
                    if (!c.enabled || c.m_gameObject == null || !c.m_gameObject.activeInHierarchy) continue;
                    if (c.m_gameObject.name == "Main Camera") return c;
                    if (first == null) first = c;
                }
                if (first != null) return first;
                var go = GameObject.Find("Main Camera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(p.x + (position.x / Screen.width * 2f - 1f) * w, p.y + (position.y / Screen.height * 2f - 1f) * h, p.z + position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(((position.x - p.x) / w + 1f) * 0.5f * Screen.width, ((position.y - p.y) / h + 1f) * 0.5f * Screen.height, position.z - p.z);
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            var origin = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
            return new Ray(origin, Vector3.forward);
        }
    }
}
