// Stand-in for the engine's colliders and rigidbodies: axis-aligned world boxes (no rotation), a
// character controller that moves and slides out of boxes, bodies that Physics.Step moves.
using System.Collections.Generic;

namespace UnityEngine;

public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

public class Collision
{
    public Collider collider;

    public GameObject gameObject => collider.gameObject;
}

public abstract class Collider : Component
{
    internal static List<Collider> all = new List<Collider>();
    public bool enabled = true;
    public bool isTrigger;

    protected Collider() { all.Add(this); }

    public abstract Bounds bounds { get; }

    public Rigidbody attachedRigidbody
    {
        get
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Rigidbody r = t.GetComponent<Rigidbody>();
                if (r != null)
                    return r;
            }
            return null;
        }
    }

    // The transform that moves this collider: a controller's own, or its rigidbody's.
    internal Transform Body() => this is CharacterController ? transform : attachedRigidbody is Rigidbody r ? r.transform : null;

    internal static List<Collider> Live()
    {
        all.RemoveAll(c => c == null);
        return all.FindAll(c => c.enabled && c.gameObject.activeInHierarchy);
    }

    protected Bounds Box(Vector3 center, Vector3 size) =>
        new Bounds(transform.position + Vector3.Scale(center, transform.lossyScale), Vector3.Scale(size, transform.lossyScale));
}

public class BoxCollider : Collider
{
    public Vector3 center;
    public Vector3 size = Vector3.one;

    public override Bounds bounds => Box(center, size);
}

public class CharacterController : Collider
{
    public Vector3 center;
    public float height = 2, radius = 0.5f;
    /// <summary>
    /// A public field that Move writes, where Unity's isGrounded is read-only.
    /// </summary>
    public bool isGrounded;

    public override Bounds bounds => Box(center, new Vector3(2 * radius, Mathf.Max(height, 2 * radius), 2 * radius));

    public CollisionFlags Move(Vector3 motion)
    {
        transform.position += motion;
        CollisionFlags flags = Physics.PushOut(this, transform, ref motion, Live());
        isGrounded = (flags & CollisionFlags.Below) != 0;
        return flags;
    }
}

public class Rigidbody : Component
{
    internal static List<Rigidbody> all = new List<Rigidbody>();
    public Vector3 velocity, angularVelocity;
    public bool isKinematic, useGravity = true;
    public float mass = 1, drag;
    Vector3 force, torque;

    public Rigidbody() { all.Add(this); }

    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
    {
        if (mode == ForceMode.Force || mode == ForceMode.Impulse)
            force /= mass;
        if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
            this.force += force;
        else
            velocity += force;
    }

    /// <summary>
    /// Divides by mass instead of using the inertia tensor and takes no ForceMode, unlike Unity's
    /// AddTorque.
    /// </summary>
    public void AddTorque(Vector3 torque) { this.torque += torque / mass; }

    public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }

    // Forces and gravity, then the move in steps of at most 0.1 so as not to pass through floors;
    // on the ground it slows down to rest.
    internal void Step(float dt, List<Collider> live)
    {
        if (!isKinematic)
        {
            velocity = (velocity + (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt) * Mathf.Clamp01(1 - drag * dt);
            angularVelocity += torque * dt;
            Collider c = GetComponentInChildren<Collider>();
            int n = (int)Mathf.Min(velocity.magnitude * dt / 0.1f, 20) + 1;
            CollisionFlags flags = CollisionFlags.None;
            for (int i = 0; i < n; i++)
            {
                transform.position += velocity * (dt / n);
                if (c != null && c.enabled && !c.isTrigger)
                    flags |= Physics.PushOut(c, transform, ref velocity, live);
            }
            if ((flags & CollisionFlags.Below) != 0)
            {
                float k = Mathf.Clamp01(1 - 5 * dt);
                velocity = new Vector3(velocity.x * k, velocity.y, velocity.z * k);
                angularVelocity *= k;
            }
            if (angularVelocity != Vector3.zero)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
        force = torque = Vector3.zero;
    }
}
