// Stand-in for Unity's 2D physics as far as the game uses it: a Rigidbody2D moves its object by its
// velocity, gravity, drag and angular velocity; colliders keep their shape and answer point tests.
// There is no collision detection: the host delivers contacts as Collision2D through SendMessage.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public static readonly Vector2 gravity = new Vector2(0, -9.81f);

        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public bool freezeRotation;
        public RigidbodyConstraints2D constraints;

        /// <summary>One physics step, as Box2D integrates a dynamic body.</summary>
        internal void Step(float dt)
        {
            velocity += gravity * (gravityScale * dt);
            velocity *= 1 / (1 + dt * drag);
            angularVelocity *= 1 / (1 + dt * angularDrag);
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
            transform.position += (Vector3)(velocity * dt);
            if (!freezeRotation && (constraints & RigidbodyConstraints2D.FreezeRotation) == 0)
                transform.Rotate(new Vector3(0, 0, angularVelocity * dt), Space.World);
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>The stand-in defines no named layers.</summary>
        public static int NameToLayer(string layerName) => -1;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public virtual Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.zero);

        public bool OverlapPoint(Vector2 point)
        {
            var b = bounds;
            return Math.Abs(point.x - b.center.x) <= b.size.x / 2 && Math.Abs(point.y - b.center.y) <= b.size.y / 2;
        }

        /// <summary>Contacts are not tracked, so nothing is touching.</summary>
        public bool IsTouchingLayers(int layerMask = -1) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class EdgeCollider2D : Collider2D { }

    public class BoxCollider : Component
    {
        public bool enabled = true;
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
        public ContactPoint2D(Vector2 normal) { this.normal = normal; }
    }

    /// <summary>A contact as the host builds it: the other object, its collider and the contact normals.</summary>
    public class Collision2D
    {
        public GameObject gameObject;
        public Collider2D collider;
        public ContactPoint2D[] contacts;

        public Collision2D(GameObject other, params Vector2[] normals)
        {
            gameObject = other;
            collider = other.GetComponentInChildren<Collider2D>();
            contacts = Array.ConvertAll(normals, n => new ContactPoint2D(n));
        }
    }
}
