/*
 * Evaluates a cubic Bezier curve whose middle control points are kept as offsets: P1 relative to
 * P0 and P2 relative to P3. The power-form coefficients are cached and recomputed only when a
 * point has changed since the last evaluation.
 */
using UnityEngine;

namespace BallGame
{

    public class Bezier
    {

        //t~1代表开始点位置~结束点位置

        public Vector3 P0;
        public Vector3 P1;
        public Vector3 P2;
        public Vector3 P3;

        private Vector3 lastP0;
        private Vector3 lastP1;
        private Vector3 lastP2;
        private Vector3 lastP3;

        public float TotalTime;

        private float ax;
        private float bx;
        private float cx;
        private float ay;
        private float by;
        private float cy;
        private float az;
        private float bz;
        private float cz;

        public Bezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            P0 = p0;
            P1 = p1;
            P2 = p2;
            P3 = p3;
        }

        public Vector3 GetPointAtTime(float t)
        {
            Init();

            var t2 = t * t;
            var t3 = t * t * t;

            // At t = 0 this returns P0; at t = 1 the coefficients sum to P3 - P0, so it returns
            // P3.
            float newx = ax * t3 + bx * t2 + cx * t + P0.x;
            float newy = ay * t3 + by * t2 + cy * t + P0.y;
            float newz = az * t3 + bz * t2 + cz * t + P0.z;

            return new Vector3(newx, newy, newz);
        }

        private void Init()
        {
            // The stored copies start as zero vectors, so the first call computes coefficients
            // unless all four points are zero, where zero coefficients already fit.
            if (lastP0 != P0 || lastP1 != P1 || lastP2 != P2 || lastP3 != P3)
            {
                CalculateFactoredCoefficient();

                lastP0 = P0;
                lastP1 = P1;
                lastP2 = P2;
                lastP3 = P3;
            }
        }

        //计算系数
        private void CalculateFactoredCoefficient()
        {
            cx = 3 * (P0.x + P1.x - P0.x);

            // P3 + P2 and P0 + P1 are the absolute second and first control points, so this is 3
            // times their difference minus c.
            bx = 3 * (P3.x + P2.x - (P0.x + P1.x)) - cx;

            ax = P3.x - P0.x - cx - bx;

            cy = 3 * (P0.y + P1.y - P0.y);

            by = 3 * (P3.y + P2.y - (P0.y + P1.y)) - cy;

            ay = P3.y - P0.y - cy - by;

            cz = 3 * (P0.z + P1.z - P0.z);

            bz = 3 * (P3.z + P2.z - (P0.z + P1.z)) - cz;

            az = P3.z - P0.z - cz - bz;
        }
    }
}
