// Stand-in for Unity's 2D physics (UnityEngine): bodies move by velocity and fall when not
// kinematic; axis-aligned boxes get OnTriggerEnter2D when they start to overlap; raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
        /// <summary>
        /// The box takes no account of the transform's scale or turn, whereas Unity scales and
        /// rotates a collider with its transform.
        /// </summary>
        internal Vector3 center => transform.position + offset;
    }

    public struct RaycastHit2D
    {
        public Transform transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.transform != null;
    }

    public static class LayerMask
    {
        /// <summary>Layer names by number; the host adds the project's own after "Default".</summary>
        public static readonly List<string> layers = new List<string> { "Default" };
        public static int NameToLayer(string layerName) => layers.IndexOf(layerName);
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }

        /// <summary>The nearest box on the masked layers that the ray meets within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            foreach (var box in Boxes().Where(b => (layerMask & 1 << b.gameObject.layer) != 0))
            {
                float near = 0, far = distance;
                Slab(origin.x, direction.x, box.center.x, box.size.x, ref near, ref far);
                Slab(origin.y, direction.y, box.center.y, box.size.y, ref near, ref far);
                if (near <= far) { distance = near; hit.transform = box.transform; }
            }
            return hit;
        }

        static void Slab(float origin, float direction, float center, float size, ref float near, ref float far)
        {
            float low = center - size / 2, high = center + size / 2;
            if (direction == 0)
            {
                if (origin < low || origin > high) near = float.PositiveInfinity;
                return;
            }
            float t1 = (low - origin) / direction, t2 = (high - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
        }

        static List<BoxCollider2D> Boxes() => Engine.Live<BoxCollider2D>().Where(b => b.enabled).ToList();

        static bool HasBody(Component c) => c.GetComponentInParent<Rigidbody2D>() != null;

        internal static void Clear()
        {
            ignored.Clear();
            touching.Clear();
        }

        internal static void Simulate(float deltaTime)
        {
            foreach (var body in Engine.Live<Rigidbody2D>())
            {
                if (!body.isKinematic) body.velocity.y -= 9.81f * deltaTime;
                body.transform.position += body.velocity * deltaTime;
            }
            var boxes = Boxes();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    Vector3 ca = a.center, cb = b.center;
                    // Every overlapping pair where either side has a body gets OnTriggerEnter2D.
                    // There is no isTrigger check and the bodies never push apart, whereas Unity
                    // sends the trigger message only when one of the two colliders is a trigger
                    // and otherwise makes them collide.
                    if (!ignored.Contains((a.gameObject.layer, b.gameObject.layer)) && (HasBody(a) || HasBody(b))
                        && Math.Abs(ca.x - cb.x) * 2 < a.size.x + b.size.x && Math.Abs(ca.y - cb.y) * 2 < a.size.y + b.size.y)
                        now.Add((a, b));
                }
            var entered = now.Where(pair => !touching.Contains(pair)).ToList();
            touching = now;
            foreach (var (a, b) in entered)
            {
                Trigger(a, b);
                Trigger(b, a);
            }
        }

        static void Trigger(Collider2D self, Collider2D other)
        {
            foreach (var script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (self.gameObject.live && other.gameObject.live && script.enabled)
                    Engine.Send(script, "OnTriggerEnter2D", other);
        }
    }
}
