// Stand-in for Unity's 2D physics: Rigidbody2D (gravity and velocity only), Collider2D, CircleCollider2D, EdgeCollider2D, Collision2D.
// There is no collision detection: the host delivers contacts with SendMessage("OnCollisionEnter2D", new Collision2D(collider)).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        const float Gravity = -9.81f;

        // Every body made, so that Engine.Step can move them; destroyed ones are dropped in StepAll.
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();

        public bool isKinematic;
        public Vector2 velocity;
        public float gravityScale = 1f;

        public Rigidbody2D() { bodies.Add(this); }

        // Moves the body at once (keeping z).
        public void MovePosition(Vector2 position)
        {
            Vector3 p = transform.position;
            transform.position = new Vector3(position.x, position.y, p.z);
        }

        // One physics step: each non-kinematic body of an active object falls and moves by its velocity.
        internal static void StepAll(float dt)
        {
            bodies.RemoveAll(b => b == null || b.gameObject == null);
            foreach (Rigidbody2D b in bodies.ToArray())
            {
                if (b == null || b.isKinematic || !b.gameObject.activeInHierarchy) continue;
                b.velocity.y += Gravity * b.gravityScale * dt;
                Vector3 p = b.transform.position;
                b.transform.position = new Vector3(p.x + b.velocity.x * dt, p.y + b.velocity.y * dt, p.z);
            }
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class EdgeCollider2D : Collider2D
    {
        // The edge's points, local to its object.
        public Vector2[] points = new Vector2[0];
    }

    public class Collision2D
    {
        public Collision2D(Collider2D collider) { this.collider = collider; }

        // The other collider of the contact.
        public Collider2D collider { get; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }
}
