// Stand-in for the engine's Physics, Ray, RaycastHit and Camera: rays against the colliders' world
// boxes; Step moves the bodies and sends the collision and trigger messages once a frame.
using System.Collections.Generic;

namespace UnityEngine;

public struct Ray
{
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
}

public struct RaycastHit
{
    public Vector3 point;
    public float distance;
    public Collider collider;

    public Rigidbody rigidbody => collider.attachedRigidbody;
    public Transform transform => rigidbody is Rigidbody r ? r.transform : collider.transform;
}

public class Camera : Behaviour
{
    /// <summary>
    /// Ignores the viewport point and always casts along the camera's forward axis, where Unity
    /// aims the ray through that point of the view.
    /// </summary>
    public Ray ViewportPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
}

public static class Physics
{
    public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

    /// <summary>
    /// A mask of -1 takes every layer here, Ignore Raycast included, where Unity's default mask
    /// leaves that layer out.
    /// </summary>
    public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = -1) =>
        Cast(origin, direction, distance, layerMask).Count > 0;

    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = -1)
    {
        List<RaycastHit> hits = Cast(ray.origin, ray.direction, distance, layerMask);
        hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
        return hits.Count > 0;
    }

    /// <summary>
    /// Sorted nearest first here; Unity's RaycastAll gives no set order.
    /// </summary>
    public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = -1) =>
        Cast(ray.origin, ray.direction, distance, layerMask).ToArray();

    public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = -1) =>
        Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask);

    // Hits nearest first; a box that the ray starts inside is not hit.
    static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
    {
        direction.Normalize();
        List<RaycastHit> hits = new List<RaycastHit>();
        foreach (Collider c in Collider.Live())
        {
            Bounds b = c.bounds;
            float near = -1, far = distance;
            for (int i = 0; i < 3; i++)
            {
                float d = direction[i], lo = (b.min[i] - origin[i]) / d, hi = (b.max[i] - origin[i]) / d;
                if (d == 0)
                {
                    if (b.min[i] > origin[i] || origin[i] > b.max[i])
                        far = -2;
                    continue;
                }
                near = Mathf.Max(near, Mathf.Min(lo, hi));
                far = Mathf.Min(far, Mathf.Max(lo, hi));
            }
            if ((layerMask & 1 << c.gameObject.layer) != 0 && near >= 0 && near <= far)
                hits.Add(new RaycastHit { point = origin + direction * near, distance = near, collider = c });
        }
        hits.Sort((a, b) => a.distance.CompareTo(b.distance));
        return hits;
    }

    static Vector3 Axis(int i) => new Vector3(i == 0 ? 1 : 0, i == 1 ? 1 : 0, i == 2 ? 1 : 0);

    // How deep two boxes overlap along each axis (negative: the gap).
    static Vector3 Depth(Bounds a, Bounds b)
    {
        Vector3 d = a.center - b.center, e = a.extents + b.extents;
        return new Vector3(e.x - Mathf.Abs(d.x), e.y - Mathf.Abs(d.y), e.z - Mathf.Abs(d.z));
    }

    static int Least(Vector3 d) => d.x < d.y ? (d.x < d.z ? 0 : 2) : (d.y < d.z ? 1 : 2);

    static bool Under(Transform t, Transform body)
    {
        for (; t != null; t = t.parent)
            if (t == body)
                return true;
        return false;
    }

    // Pushes the body out of the solid colliders along the axis of least depth; the velocity loses
    // its part into them.
    internal static CollisionFlags PushOut(Collider self, Transform body, ref Vector3 velocity, List<Collider> live)
    {
        CollisionFlags flags = CollisionFlags.None;
        foreach (Collider c in live)
        {
            Bounds a = self.bounds, b = c.bounds;
            Vector3 d = Depth(a, b);
            int i = Least(d);
            if (c.isTrigger || d[i] <= 0 || Under(c.transform, body))
                continue;
            Vector3 n = Axis(i) * (a.center[i] >= b.center[i] ? 1 : -1);
            body.position += n * d[i];
            velocity -= n * Mathf.Min(Vector3.Dot(velocity, n), 0);
            flags |= i != 1 ? CollisionFlags.Sides : n.y > 0 ? CollisionFlags.Below : CollisionFlags.Above;
        }
        return flags;
    }

    internal static void Step(float deltaTime)
    {
        List<Collider> live = Collider.Live();
        foreach (Rigidbody r in Rigidbody.all.ToArray())
            if (r == null)
                Rigidbody.all.Remove(r);
            else if (r.gameObject.activeInHierarchy)
                r.Step(deltaTime, live);

        List<Transform> bodies = live.ConvertAll(c => c.Body());
        List<Bounds> boxes = live.ConvertAll(c => c.bounds);
        HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < live.Count; i++)
            for (int j = i + 1; j < live.Count; j++)
            {
                Collider a = live[i], b = live[j];
                Vector3 d = Depth(boxes[i], boxes[j]);
                if ((bodies[i] != null || bodies[j] != null) && !Under(a.transform, bodies[j]) && !Under(b.transform, bodies[i])
                    && d[Least(d)] >= (a.isTrigger || b.isTrigger ? 0 : -0.01f))
                    now.Add((a, b));
            }
        foreach ((Collider a, Collider b) in now)
            if (!contacts.Contains((a, b)))
                Send(a, b, a.isTrigger || b.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter");
        // Only OnCollisionExit is sent on separation; no OnTriggerExit and no Stay messages are
        // sent, unlike Unity.
        foreach ((Collider a, Collider b) in contacts)
            if (!now.Contains((a, b)) && !a.isTrigger && !b.isTrigger && live.Contains(a) && live.Contains(b))
                Send(a, b, "OnCollisionExit");
        contacts = now;
    }

    static void Send(Collider a, Collider b, string name)
    {
        foreach ((Collider to, Collider other) in new[] { (a, b), (b, a) })
            to.gameObject.SendMessage(name, name[2] == 'T' ? other : new Collision { collider = other }, SendMessageOptions.DontRequireReceiver);
    }
}
