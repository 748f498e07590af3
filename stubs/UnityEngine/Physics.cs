// Stand-in for UnityEngine.Physics (gravity, Raycast, RaycastAll, OverlapSphere) and the collider shapes it works
// on: circles and z-turned boxes in the x-y plane (z only counts for rays along z). The step is in PhysicsWorld.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            var hits = PhysicsWorld.Cast(ray, distance, -1);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) => PhysicsWorld.Cast(ray, distance, layerMask).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var result = new List<Collider>();
            foreach (Shape s in PhysicsWorld.Shapes())
                if (s.DistanceTo(position.x, position.y) <= radius) result.Add(s.collider);
            return result.ToArray();
        }
    }

    // A collider's shape in the world's x-y plane: a circle, or a box turned about z.
    internal sealed class Shape
    {
        internal Collider collider;
        internal Rigidbody body;
        internal bool circle;
        internal float cx, cy, cz, r;            // centre, radius (circle)
        internal float hx, hy, hz, cos = 1, sin;  // half sizes and rotation (box)

        internal static Shape Of(Collider c)
        {
            Transform t = c.transform;
            Vector3 s = t.lossyScale;
            var shape = new Shape { collider = c, body = c.AttachedBody };
            if (c is SphereCollider sc)
            {
                Vector3 p = t.TransformPoint(sc.center);
                shape.circle = true;
                shape.cx = p.x; shape.cy = p.y; shape.cz = p.z;
                shape.r = sc.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                shape.hz = shape.r;
            }
            else if (c is BoxCollider bc)
            {
                Vector3 p = t.TransformPoint(bc.center);
                shape.cx = p.x; shape.cy = p.y; shape.cz = p.z;
                shape.hx = Math.Abs(bc.size.x * s.x) / 2; shape.hy = Math.Abs(bc.size.y * s.y) / 2; shape.hz = Math.Abs(bc.size.z * s.z) / 2;
                Vector3 right = t.rotation * new Vector3(1, 0, 0);
                double a = Math.Atan2(right.y, right.x);
                shape.cos = (float)Math.Cos(a); shape.sin = (float)Math.Sin(a);
            }
            else return null;
            return shape;
        }

        // Point in the box's own frame.
        void ToLocal(float x, float y, out float lx, out float ly)
        {
            float dx = x - cx, dy = y - cy;
            lx = dx * cos + dy * sin;
            ly = -dx * sin + dy * cos;
        }

        // Distance from a point to the shape (0 inside).
        internal float DistanceTo(float x, float y)
        {
            if (circle) return Math.Max(0f, Len(x - cx, y - cy) - r);
            ToLocal(x, y, out float lx, out float ly);
            float dx = Math.Max(Math.Abs(lx) - hx, 0f), dy = Math.Max(Math.Abs(ly) - hy, 0f);
            return Len(dx, dy);
        }

        internal bool Contains(float x, float y) => DistanceTo(x, y) <= 0f;

        // How far a circle (x, y, rad) overlaps this shape and the direction to push it out (world frame).
        // (fromX, fromY): where the centre was before this move; a centre that went inside a box leaves on that side.
        internal bool Penetration(float x, float y, float rad, float fromX, float fromY, out float nx, out float ny, out float depth)
        {
            nx = 0; ny = 1; depth = 0;
            if (circle)
            {
                float dx = x - cx, dy = y - cy, d = Len(dx, dy);
                depth = r + rad - d;
                if (depth <= 0) return false;
                if (d > 1e-6f) { nx = dx / d; ny = dy / d; }
                return true;
            }
            ToLocal(x, y, out float lx, out float ly);
            float qx = Math.Clamp(lx, -hx, hx), qy = Math.Clamp(ly, -hy, hy);
            float ex = lx - qx, ey = ly - qy, dist = Len(ex, ey);
            float lnx, lny;
            if (dist > 1e-6f)
            {
                depth = rad - dist;
                if (depth <= 0) return false;
                lnx = ex / dist; lny = ey / dist;
            }
            else
            {
                // centre inside the box: leave through the face on the side it came from (else the nearest)
                ToLocal(fromX, fromY, out float fx, out float fy);
                float ox = Math.Abs(fx) - hx, oy = Math.Abs(fy) - hy;
                bool useX = ox > 0 || oy > 0 ? ox > oy : hx - Math.Abs(lx) < hy - Math.Abs(ly);
                float sx = ox > 0 || oy > 0 ? fx : lx, sy = ox > 0 || oy > 0 ? fy : ly;
                if (useX) { lnx = sx >= 0 ? 1 : -1; lny = 0; depth = hx - lx * lnx + rad; }
                else { lnx = 0; lny = sy >= 0 ? 1 : -1; depth = hy - ly * lny + rad; }
            }
            nx = lnx * cos - lny * sin;
            ny = lnx * sin + lny * cos;
            return true;
        }

        // First entry of a 2D ray (unit direction dx, dy) into the shape, as a distance along it; -1 if none.
        internal float Enter(float ox, float oy, float dx, float dy)
        {
            if (circle)
            {
                float fx = ox - cx, fy = oy - cy;
                float b = fx * dx + fy * dy, c = fx * fx + fy * fy - r * r, a = dx * dx + dy * dy;
                if (c <= 0) return -1;                   // starts inside: not reported
                float disc = b * b - a * c;
                if (disc < 0) return -1;
                float t = (-b - (float)Math.Sqrt(disc)) / a;
                return t >= 0 ? t : -1;
            }
            ToLocal(ox, oy, out float lx, out float ly);
            float ldx = dx * cos + dy * sin, ldy = -dx * sin + dy * cos;
            if (Math.Abs(lx) < hx && Math.Abs(ly) < hy) return -1;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            if (!Slab(lx, ldx, hx, ref tmin, ref tmax) || !Slab(ly, ldy, hy, ref tmin, ref tmax)) return -1;
            return tmin >= 0 && tmin <= tmax ? tmin : -1;
        }

        static bool Slab(float o, float d, float h, ref float tmin, ref float tmax)
        {
            if (Math.Abs(d) < 1e-9f) return o >= -h && o <= h;
            float t1 = (-h - o) / d, t2 = (h - o) / d;
            if (t1 > t2) (t1, t2) = (t2, t1);
            tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
            return tmin <= tmax;
        }

        // Do two shapes meet (used for triggers)?
        internal bool Overlaps(Shape o)
        {
            if (circle) return o.DistanceTo(cx, cy) <= r;
            if (o.circle) return DistanceTo(o.cx, o.cy) <= o.r;
            // box-box: separating axes of both boxes
            return !Separated(this, o) && !Separated(o, this);
        }

        static bool Separated(Shape a, Shape b)
        {
            float[][] axes = { new[] { a.cos, a.sin }, new[] { -a.sin, a.cos } };
            float[] ha = { a.hx, a.hy };
            for (int i = 0; i < 2; i++)
            {
                float ax = axes[i][0], ay = axes[i][1];
                float dist = Math.Abs((b.cx - a.cx) * ax + (b.cy - a.cy) * ay);
                float rb = b.hx * Math.Abs(b.cos * ax + b.sin * ay) + b.hy * Math.Abs(-b.sin * ax + b.cos * ay);
                if (dist > ha[i] + rb) return true;
            }
            return false;
        }

        internal static float Len(float x, float y) => (float)Math.Sqrt(x * x + y * y);
    }
}
