// Stand-in for Unity: the main camera's projection, box colliders and the ray cast that finds them.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        internal float Distance;
    }

    // A perspective camera with a vertical field of view of 60 degrees
    public class Camera : Component
    {
        private static readonly float tan = (float)Math.Tan(Math.PI / 6);

        public static Camera main => GameObject.All.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();

        private static float Aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 point)
        {
            Vector3 local = new Vector3((point.x / Screen.width * 2 - 1) * tan * Aspect, (point.y / Screen.height * 2 - 1) * tan, 1);
            return new Ray { origin = transform.position, direction = (transform.rotation * local).normalized };
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (local.z * tan * Aspect) + 1) / 2 * Screen.width, (local.y / (local.z * tan) + 1) / 2 * Screen.height, local.z);
        }
    }

    // A box of the size of its object's scale
    public class Collider : Component
    {
        internal bool Intersect(Ray ray, out float distance)
        {
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 origin = inverse * (ray.origin - transform.position);
            Vector3 direction = inverse * ray.direction;
            Vector3 half = transform.LossyScale / 2;
            // near starts at 0, so in this stub a ray that starts inside a box hits it at distance
            // 0, whereas Unity's Physics.Raycast does not report colliders that contain the ray's
            // origin.
            float near = 0, far = float.MaxValue;
            distance = 0;

            for (int i = 0; i < 3; i++)
            {
                float h = Math.Abs(half[i]);
                if (h == 0)
                    return false;
                if (Math.Abs(direction[i]) < 1e-9f)
                {
                    if (Math.Abs(origin[i]) > h)
                        return false;
                    continue;
                }
                float t1 = (-h - origin[i]) / direction[i], t2 = (h - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                    return false;
            }
            distance = near;
            return true;
        }
    }

    public static class Physics
    {
        // The nearest active collider on a layer of the mask that the ray crosses within maxDistance
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit { Distance = maxDistance };
            foreach (GameObject gameObject in GameObject.All)
            {
                Collider collider = gameObject.GetComponent<Collider>();
                if (collider != null && (layerMask >> gameObject.layer & 1) != 0 && gameObject.activeInHierarchy &&
                    collider.Intersect(ray, out float distance) && distance <= hit.Distance)
                {
                    hit = new RaycastHit { collider = collider, Distance = distance };
                }
            }
            return hit.collider != null;
        }
    }
}
