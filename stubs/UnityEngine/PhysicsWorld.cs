// Part of the UnityEngine stand-in (no Unity counterpart): the physics step and queries. Bodies are circles in
// the x-y plane; each frame is split into substeps: gravity, contacts lose their approaching speed, move,
// then overlaps are pushed apart (walls last). Contact and trigger messages follow the step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        const int SubSteps = 8, VelocityIterations = 10, PositionIterations = 4;
        const float Margin = 0.02f;       // contacts this close already stop approaching speed
        const float MaxSpeed = 15f;
        const float MaxPush = 0.01f;      // ball-ball overlap resolved at most this much per pass
        const float Damping = 0.6f;       // per second, on every body
        const float ContactSlop = 0.01f;  // contact callbacks up to this gap
        const float Noise = 0.004f;       // sideways speed noise per substep
        static System.Random noise = new System.Random(1);
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        // Every enabled collider on an active live object (triggers too).
        internal static List<Shape> Shapes()
        {
            var list = new List<Shape>();
            foreach (GameObject go in Scene.AllLive(true))
                foreach (Component c in go.components)
                    if (c is Collider col && col.enabled && !col.destroyed)
                    {
                        Shape s = Shape.Of(col);
                        if (s != null) list.Add(s);
                    }
            return list;
        }

        internal static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            Vector3 o = ray.origin, d = ray.direction;
            float planar = Shape.Len(d.x, d.y);
            foreach (Shape s in Shapes())
            {
                if ((layerMask & (1 << s.collider.gameObject.layer)) == 0) continue;
                float t;
                if (planar < 1e-4f)
                {
                    // a ray along z (from an orthographic camera): the shape under the point, by its near face
                    if (!s.Contains(o.x, o.y) || Math.Abs(d.z) < 1e-6f) continue;
                    float mid = (s.cz - o.z) / d.z, half = s.hz / Math.Abs(d.z);
                    if (mid + half < 0) continue;           // behind the ray
                    t = Math.Max(0f, mid - half);
                }
                else
                {
                    float t2 = s.Enter(o.x, o.y, d.x / planar, d.y / planar);
                    if (t2 < 0) continue;
                    t = t2 / planar;
                }
                if (t > maxDistance) continue;
                hits.Add(new RaycastHit { m_Collider = s.collider, m_Distance = t, m_Point = o + d * t });
            }
            hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            return hits;
        }

        sealed class Body
        {
            internal Rigidbody rb;
            internal Transform tr;
            internal List<(Shape shape, float ox, float oy)> parts = new List<(Shape, float, float)>();
            internal float x, y, px, py, sx, sy, vx, vy, invMass;
        }

        internal static void Step(float dt)
        {
            List<Shape> all = Shapes();
            var bodies = new Dictionary<Rigidbody, Body>();
            var statics = new List<Shape>();
            foreach (Shape s in all)
            {
                if (s.collider.isTrigger) continue;
                if (s.body == null || s.body.isKinematic || !s.body.gameObject.activeInHierarchy) { statics.Add(s); continue; }
                if (!bodies.TryGetValue(s.body, out Body b))
                {
                    Vector3 p = s.body.transform.position;
                    b = new Body { rb = s.body, tr = s.body.transform, x = p.x, y = p.y, vx = s.body.velocity.x, vy = s.body.velocity.y };
                    b.invMass = s.body.mass > 0 ? 1f / s.body.mass : 1f;
                    bodies[s.body] = b;
                }
                if (!s.circle) { s.circle = true; s.r = Math.Min(s.hx, s.hy); }   // boxes on bodies act as circles
                b.parts.Add((s, s.cx - b.x, s.cy - b.y));
            }

            Body[] list = bodies.Values.ToArray();
            // circles, flat: owner body, offset from it, radius; `order` keeps them sorted by height
            int n = list.Sum(b => b.parts.Count);
            var owner = new Body[n];
            var ox = new float[n]; var oy = new float[n]; var rad = new float[n];
            int k = 0;
            float maxR = 0;
            foreach (Body b in list)
                foreach (var part in b.parts)
                { owner[k] = b; ox[k] = part.ox; oy[k] = part.oy; rad[k] = part.shape.r; maxR = Math.Max(maxR, rad[k]); k++; }
            int[] order = Enumerable.Range(0, n).ToArray();

            Vector3 g = Physics.gravity;
            float h = dt / SubSteps;
            var pairs = new List<(int a, int b, float nx, float ny)>();
            var walls = new List<(Body a, float nx, float ny)>();
            for (int step = 0; step < SubSteps; step++)
            {
                foreach (Body b in list)
                {
                    if (b.rb.useGravity) { b.vx += g.x * h; b.vy += g.y * h; }
                    // a whisker of sideways noise, so that balls do not stay balanced on top of each other
                    b.vx += (float)(noise.NextDouble() - 0.5) * Noise;
                    // Each non-kinematic body here loses the same 0.6 per second of speed,
                    // whatever its settings; Unity damps by each Rigidbody's own drag, which is 0
                    // by default.
                    float damp = 1f - Damping * h;
                    b.vx *= damp; b.vy *= damp;
                    b.px = b.x; b.py = b.y;
                }

                // 1. velocities: contacts (touching or nearly) lose their approaching speed (no bounce)
                pairs.Clear(); walls.Clear();
                SortByHeight(order, owner, oy);
                ForEachOverlap(order, owner, ox, oy, rad, maxR, Margin, (c1, c2, nx, ny, depth) => pairs.Add((c1, c2, nx, ny)));
                for (int c = 0; c < n; c++)
                    foreach (Shape st in statics)
                        if (st.Penetration(owner[c].x + ox[c], owner[c].y + oy[c], rad[c] + Margin, owner[c].x + ox[c], owner[c].y + oy[c], out float nx, out float ny, out _))
                            walls.Add((owner[c], nx, ny));
                for (int it = 0; it < VelocityIterations; it++)
                {
                    foreach (var (c1, c2, nx, ny) in pairs)
                    {
                        Body a = owner[c1], b = owner[c2];
                        float vn = (a.vx - b.vx) * nx + (a.vy - b.vy) * ny;
                        // Contacts only lose their approaching speed, so nothing bounces here;
                        // Unity would apply the bounciness of the colliders' physics materials.
                        if (vn >= 0) continue;
                        float j = -vn / (a.invMass + b.invMass);
                        a.vx += nx * j * a.invMass; a.vy += ny * j * a.invMass;
                        b.vx -= nx * j * b.invMass; b.vy -= ny * j * b.invMass;
                    }
                    foreach (var (a, nx, ny) in walls)
                    {
                        float vn = a.vx * nx + a.vy * ny;
                        if (vn < 0) { a.vx -= nx * vn; a.vy -= ny * vn; }
                    }
                }
                foreach (Body b in list)
                {
                    float speed = Shape.Len(b.vx, b.vy);
                    // Speed is clamped to 15 units per second here; Unity does not cap a
                    // Rigidbody's speed like this by default.
                    if (speed > MaxSpeed) { b.vx *= MaxSpeed / speed; b.vy *= MaxSpeed / speed; }
                    b.x += b.vx * h; b.y += b.vy * h;
                }

                // 2. positions: overlaps are pushed apart (walls last, so that they win). The push may take away
                // speed against it, never add any, so that overlapping balls part without flying off
                foreach (Body b in list) { b.sx = b.x; b.sy = b.y; }
                for (int it = 0; it < PositionIterations; it++)
                {
                    SortByHeight(order, owner, oy);
                    ForEachOverlap(order, owner, ox, oy, rad, maxR, 0f, (c1, c2, nx, ny, depth) =>
                    {
                        Body a = owner[c1], b = owner[c2];
                        depth = Math.Min(depth, MaxPush);
                        float wa = a.invMass / (a.invMass + b.invMass), wb = 1f - wa;
                        a.x += nx * depth * wa; a.y += ny * depth * wa;
                        b.x -= nx * depth * wb; b.y -= ny * depth * wb;
                    });
                    for (int c = 0; c < n; c++)
                    {
                        Body a = owner[c];
                        foreach (Shape st in statics)
                            if (st.Penetration(a.x + ox[c], a.y + oy[c], rad[c], a.px + ox[c], a.py + oy[c], out float nx, out float ny, out float depth))
                            { a.x += nx * depth; a.y += ny * depth; }
                    }
                }
                foreach (Body b in list)
                {
                    float dvx = (b.x - b.sx) / h, dvy = (b.y - b.sy) / h, dv = Shape.Len(dvx, dvy);
                    if (dv < 1e-6f) continue;
                    float ux = dvx / dv, uy = dvy / dv, against = -(b.vx * ux + b.vy * uy);
                    if (against > 0) { float cut = Math.Min(dv, against); b.vx += ux * cut; b.vy += uy * cut; }
                }
            }

            foreach (Body b in list)
            {
                Vector3 p = b.tr.position;
                // Only x and y move. The z position stays as it was, and the z velocity is written
                // back unchanged, whereas Unity's solver moves bodies in all three axes.
                b.tr.position = new Vector3(b.x, b.y, p.z);
                b.rb.velocity = new Vector3(b.vx, b.vy, b.rb.velocity.z);
                foreach (var part in b.parts) { part.shape.cx = b.x + part.ox; part.shape.cy = b.y + part.oy; }
            }

            SendContacts(list, statics);
            SendTriggers(Shapes());
        }

        // Calls back for each pair of circles of different bodies that overlap (or come within `margin`):
        // the normal points from the second circle to the first.
        static void ForEachOverlap(int[] order, Body[] owner, float[] ox, float[] oy, float[] rad, float maxR, float margin,
                                   Action<int, int, float, float, float> found)
        {
            for (int i = 0; i < order.Length; i++)
            {
                int c1 = order[i];
                Body a = owner[c1];
                for (int j = i + 1; j < order.Length; j++)
                {
                    int c2 = order[j];
                    Body b = owner[c2];
                    float dy = (a.y + oy[c1]) - (b.y + oy[c2]);
                    if (-dy > rad[c1] + maxR + margin + 0.1f) break;
                    if (a == b) continue;
                    float dx = (a.x + ox[c1]) - (b.x + ox[c2]);
                    float rs = rad[c1] + rad[c2] + margin;
                    if (dx > rs || dx < -rs || dy > rs || dy < -rs) continue;
                    float dist = Shape.Len(dx, dy), depth = rs - dist;
                    if (depth <= 0) continue;
                    float nx = 0, ny = 1;
                    if (dist > 1e-6f) { nx = dx / dist; ny = dy / dist; }
                    found(c1, c2, nx, ny, depth);
                }
            }
        }

        // Insertion sort (the order hardly changes between passes), lowest circle first.
        static void SortByHeight(int[] order, Body[] owner, float[] oy)
        {
            for (int i = 1; i < order.Length; i++)
            {
                int c = order[i];
                float y = owner[c].y + oy[c];
                int j = i - 1;
                while (j >= 0 && owner[order[j]].y + oy[order[j]] > y) { order[j + 1] = order[j]; j--; }
                order[j + 1] = c;
            }
        }

        static void SendContacts(Body[] list, List<Shape> statics)
        {
            var now = new HashSet<(Collider, Collider)>();
            var events = new List<(Shape, Shape)>();
            for (int i = 0; i < list.Length; i++)
                foreach (var pa in list[i].parts)
                {
                    foreach (Shape st in statics)
                        if (st.DistanceTo(pa.shape.cx, pa.shape.cy) <= pa.shape.r + ContactSlop) events.Add((pa.shape, st));
                    for (int j = i + 1; j < list.Length; j++)
                        foreach (var pb in list[j].parts)
                            if (Shape.Len(pa.shape.cx - pb.shape.cx, pa.shape.cy - pb.shape.cy) <= pa.shape.r + pb.shape.r + ContactSlop)
                                events.Add((pa.shape, pb.shape));
                }
            foreach (var (a, b) in events)
            {
                var key = (a.collider, b.collider);
                if (!now.Add(key)) continue;
                string message = contacts.Contains(key) ? "OnCollisionStay" : "OnCollisionEnter";
                Notify(a, b, message);
                Notify(b, a, message);
            }
            // Pairs that stopped touching are simply dropped, so OnCollisionExit is never sent
            // here; Unity sends OnCollisionExit when a contact ends.
            contacts = now;
        }

        // Sends the contact to the components of a's collider object (and of its Rigidbody's object).
        static void Notify(Shape a, Shape b, string message)
        {
            var info = new Collision { other = b.body != null ? b.body.gameObject : b.collider.gameObject, otherCollider = b.collider };
            foreach (GameObject target in Targets(a))
                foreach (Component c in target.components.ToArray())
                    if (!c.destroyed && !target.destroyed) Messages.Send(c, message, info);
        }

        static IEnumerable<GameObject> Targets(Shape s)
        {
            yield return s.collider.gameObject;
            if (s.body != null && s.body.gameObject != s.collider.gameObject) yield return s.body.gameObject;
        }

        // OnTriggerStay(other) on an enabled trigger's object for every collider it overlaps
        // (one side must move with a Rigidbody, and both must not belong to the same one).
        static void SendTriggers(List<Shape> all)
        {
            foreach (Shape t in all)
            {
                if (!t.collider.isTrigger) continue;
                foreach (Shape o in all)
                {
                    if (o == t || (t.body == null && o.body == null) || (t.body != null && t.body == o.body)) continue;
                    if (!t.collider.enabled || t.collider.destroyed || !o.collider.enabled || o.collider.destroyed) continue;
                    if (!t.Overlaps(o)) continue;
                    foreach (GameObject target in Targets(t))
                        foreach (Component c in target.components.ToArray())
                            if (!c.destroyed && !target.destroyed && target.activeInHierarchy) Messages.Send(c, "OnTriggerStay", o.collider);
                }
            }
        }

        internal static void Clear() { contacts.Clear(); noise = new System.Random(1); }
    }
}
