// Stand-in for Unity's Physics: queries (Raycast, RaycastAll, OverlapSphere, CapsuleCastAll) against the enabled
// colliders of active GameObjects, ignore rules, gravity, and the fixed step that moves Rigidbodies and sends the
// trigger and collision messages when collider volumes start, keep or stop overlapping.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);
        static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>(new PairComparer());
        static readonly bool[,] ignoredLayers = new bool[32, 32];
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>(new PairComparer());

        public static Vector3 gravity { get; set; } = defaultGravity;

        static Physics()
        {
            EngineHost.ResetHooks += Reset;
        }

        static void Reset()
        {
            gravity = defaultGravity;
            ignoredPairs.Clear();
            System.Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
            touching.Clear();
        }

        // ---- Queries ----

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        /// <summary>The nearest collider the ray enters (colliders that hold the origin are not hit, as in Unity).</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (RaycastHit hit in RayHits(origin, direction, maxDistance, layerMask, queryTriggerInteraction))
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            return found;
        }

        /// <summary>Every collider along the ray, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = RayHits(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            // Unity leaves the order of RaycastAll results undefined; here they are sorted nearest
            // first.
            hits.Sort((p, q) => p.distance.CompareTo(q.distance));
            return hits.ToArray();
        }

        static List<RaycastHit> RayHits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f)
                return hits;
            Vector3 dir = direction.normalized;
            foreach (Collider c in QueryColliders(layerMask, query))
            {
                PhysicsShape shape = c.WorldShape();
                if (shape == null || !shape.Sweep(origin, origin, 0f, dir, maxDistance, out float distance, out bool inside) || inside)
                    continue;
                Vector3 point = origin + dir * distance;
                hits.Add(new RaycastHit { hitCollider = c, point = point, normal = shape.SurfaceNormal(point), distance = distance });
            }
            return hits;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in QueryColliders(layerMask, queryTriggerInteraction))
            {
                PhysicsShape shape = c.WorldShape();
                if (shape != null && shape.Distance(position) <= radius)
                    found.Add(c);
            }
            return found.ToArray();
        }

        /// <summary>
        /// Sweeps the capsule between point1 and point2 along direction. Colliders it already touches at the start
        /// come back with distance 0, point zero and the normal against the direction, as in Unity.
        /// </summary>
        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f)
                return hits.ToArray();
            Vector3 dir = direction.normalized;
            foreach (Collider c in QueryColliders(layerMask, queryTriggerInteraction))
            {
                PhysicsShape shape = c.WorldShape();
                if (shape == null || !shape.Sweep(point1, point2, radius, dir, maxDistance, out float distance, out bool inside))
                    continue;
                if (inside)
                {
                    hits.Add(new RaycastHit { hitCollider = c, point = Vector3.zero, normal = -dir, distance = 0f });
                    continue;
                }
                Vector3 offset = dir * distance;
                shape.SegmentDistance(point1 + offset, point2 + offset, out Vector3 nearest);
                Vector3 point = shape.ClosestPoint(nearest);
                hits.Add(new RaycastHit { hitCollider = c, point = point, normal = (nearest - point).normalized, distance = distance });
            }
            return hits.ToArray();
        }

        /// <summary>Colliders a query can hit: live, on a layer of the mask, triggers as the query asks.</summary>
        static List<Collider> QueryColliders(int layerMask, QueryTriggerInteraction query)
        {
            // UseGlobal acts as Collide here, as if Unity's Physics.queriesHitTriggers kept its
            // default of true; this class has no such setting to change it.
            List<Collider> list = new List<Collider>();
            foreach (Collider c in LiveColliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && (!c.isTrigger || query != QueryTriggerInteraction.Ignore))
                    list.Add(c);
            return list;
        }

        static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in EngineHost.objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                    if (c is Collider col && col.IsLive)
                        list.Add(col);
            }
            return list;
        }

        // ---- Ignore rules ----

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null)
                return;
            if (ignore)
                ignoredPairs.Add((collider1, collider2));
            else
                ignoredPairs.Remove((collider1, collider2));
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignoredLayers[layer1, layer2] = ignore;
            ignoredLayers[layer2, layer1] = ignore;
        }

        // ---- The fixed step ----

        /// <summary>Moves the bodies, then sends the messages of the pairs that started, kept or stopped touching.</summary>
        internal static void Simulate(float dt)
        {
            foreach (GameObject go in EngineHost.objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is Rigidbody body && !body.destroyed)
                            body.Integrate(dt);

            List<Collider> colliders = LiveColliders();
            int count = colliders.Count;
            PhysicsShape[] shapes = new PhysicsShape[count];
            Rigidbody[] bodies = new Rigidbody[count];
            float[] reach = new float[count];
            for (int i = 0; i < count; i++)
            {
                shapes[i] = colliders[i].WorldShape();
                bodies[i] = colliders[i].attachedRigidbody;
                reach[i] = shapes[i] != null ? shapes[i].BoundingRadius : -1f;
            }
            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>(new PairComparer());
            List<(Collider, Collider, bool, bool)> messages = new List<(Collider, Collider, bool, bool)>();
            for (int i = 0; i < count; i++)
                for (int j = i + 1; j < count; j++)
                {
                    // Cheap rejections first: no body on either side, or bounding spheres apart.
                    if ((ReferenceEquals(bodies[i], null) && ReferenceEquals(bodies[j], null)) || reach[i] < 0f || reach[j] < 0f)
                        continue;
                    float r = reach[i] + reach[j];
                    if ((shapes[i].center - shapes[j].center).sqrMagnitude > r * r)
                        continue;
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    if (!CanTouch(a, bodies[i], b, bodies[j], out bool trigger) || !PhysicsShape.Overlap(shapes[i], shapes[j]))
                        continue;
                    now[(a, b)] = trigger;
                    messages.Add((a, b, trigger, touching.ContainsKey((a, b))));
                }
            List<(Collider, Collider, bool)> ended = new List<(Collider, Collider, bool)>();
            foreach (KeyValuePair<(Collider, Collider), bool> pair in touching)
                // As in Unity, a trigger pair ends without OnTriggerExit when one side was switched off or destroyed.
                if (!now.ContainsKey(pair.Key) && (!pair.Value || (pair.Key.Item1.IsLive && pair.Key.Item2.IsLive)))
                    ended.Add((pair.Key.Item1, pair.Key.Item2, pair.Value));
            touching = now;

            foreach ((Collider a, Collider b, bool trigger, bool stay) in messages)
            {
                Notify(a, b, trigger, stay ? "Stay" : "Enter", true);
                // OnTriggerStay comes on every physics update the pair touches, so the first one too, after Enter.
                if (trigger && !stay)
                    Notify(a, b, true, "Stay", true);
            }
            foreach ((Collider a, Collider b, bool trigger) in ended)
                Notify(a, b, trigger, "Exit", false);
        }

        /// <summary>
        /// Unity's rules for a pair: one side needs a Rigidbody (two colliders of the same body never meet), a
        /// collision (neither a trigger) also needs a body that is not kinematic; ignored pairs and layers never meet.
        /// </summary>
        static bool CanTouch(Collider a, Rigidbody ra, Collider b, Rigidbody rb, out bool trigger)
        {
            trigger = a.isTrigger || b.isTrigger;
            if (ra == null && rb == null)
                return false;
            if (ra != null && ra == rb)
                return false;
            if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic))
                return false;
            if (ignoredLayers[a.gameObject.layer & 31, b.gameObject.layer & 31])
                return false;
            return !ignoredPairs.Contains((a, b));
        }

        static void Notify(Collider a, Collider b, bool trigger, string phase, bool withContact)
        {
            Send(a, b, trigger, phase, withContact);
            Send(b, a, trigger, phase, withContact);
        }

        /// <summary>Sends the message to the receiver's GameObject and to its Rigidbody's GameObject when that differs.</summary>
        static void Send(Collider self, Collider other, bool trigger, string phase, bool withContact)
        {
            if (!self.IsAlive())
                return;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            List<MonoBehaviour> receivers = Receivers(self.gameObject, message);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
                receivers.AddRange(Receivers(body.gameObject, message));
            if (receivers.Count == 0)
                return;
            object arg = trigger ? other : MakeCollision(self, other, withContact);
            foreach (MonoBehaviour mb in receivers)
                if (!mb.destroyed && mb.gameObject.activeInHierarchy)
                    mb.CallMessage(message, arg);
        }

        /// <summary>The receiver's scripts that have the message (disabled ones too, as in Unity).</summary>
        static List<MonoBehaviour> Receivers(GameObject receiver, string message)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            if (receiver.destroyed || !receiver.activeInHierarchy)
                return list;
            foreach (Component c in receiver.components)
                if (c is MonoBehaviour mb && !mb.destroyed && MonoBehaviour.FindMessage(mb.GetType(), message) != null)
                    list.Add(mb);
            return list;
        }

        static Collision MakeCollision(Collider self, Collider other, bool withContact)
        {
            Collision collision = new Collision { otherCollider = other };
            Rigidbody selfBody = self.attachedRigidbody;
            Rigidbody otherBody = other.IsAlive() ? other.attachedRigidbody : null;
            Vector3 selfVelocity = selfBody != null ? selfBody.velocity : Vector3.zero;
            Vector3 otherVelocity = otherBody != null ? otherBody.velocity : Vector3.zero;
            collision.otherRelativeVelocity = otherVelocity - selfVelocity;
            if (withContact)
            {
                // The contact is taken where the other's surface is nearest the receiver's middle.
                PhysicsShape selfShape = self.WorldShape();
                PhysicsShape otherShape = other.WorldShape();
                Vector3 point = otherShape.ClosestPoint(selfShape.center);
                collision.contactPoints = new[] { new ContactPoint { contactPoint = point, contactNormal = otherShape.SurfaceNormal(point) } };
            }
            return collision;
        }

        /// <summary>Unordered pairs of colliders, compared by reference.</summary>
        class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) p, (Collider, Collider) q)
            {
                return (ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2))
                    || (ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1));
            }

            public int GetHashCode((Collider, Collider) p)
            {
                return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
            }
        }
    }
}
