/*
 * Tolerance-based equality tests for geometry. Points compare axis by axis, chamfers compare their
 * type and then their four sizes, and plain values compare by absolute difference. Angles use a
 * band a hundred times narrower than Eps, and planes compare by origin distance and the angle
 * between their normals. Each test returns false at the first component outside its tolerance.
 */
using System;
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace DrawWeldsInDWG
{
    static partial class x_Math
    {
        public static class Compare
        {
            /// <summary>
            /// Each axis is checked on its own, so this is a box test rather than a distance test.
            /// Points 0.9·Eps apart on all three axes, about 1.56·Eps in straight distance, still
            /// count as equal. A difference of exactly Eps passes because the check is a strict
            /// greater-than.
            /// </summary>
            public static bool Points(Point p1, Point p2)
            {
                if (Math.Abs(p1.X - p2.X) > x_Const.Eps)
                {
                    return false;
                }
                if (Math.Abs(p1.Y - p2.Y) > x_Const.Eps)
                {
                    return false;
                }
                if (Math.Abs(p1.Z - p2.Z) > x_Const.Eps)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Uses the same per-axis test with a ContourPoint on one side, so a contour vertex can
            /// be matched against a plain point.
            /// </summary>
            public static bool Points(ContourPoint cp, Point p)
            {
                if (Math.Abs(cp.X - p.X) > x_Const.Eps)
                {
                    return false;
                }
                if (Math.Abs(cp.Y - p.Y) > x_Const.Eps)
                {
                    return false;
                }
                if (Math.Abs(cp.Z - p.Z) > x_Const.Eps)
                {
                    return false;
                }
                return true;
            }

            public static bool Points(ContourPoint cp1, ContourPoint cp2)
            {
                if (Math.Abs(cp1.X - cp2.X) > x_Const.Eps)
                {
                    return false;
                }
                if (Math.Abs(cp1.Y - cp2.Y) > x_Const.Eps)
                {
                    return false;
                }
                if (Math.Abs(cp1.Z - cp2.Z) > x_Const.Eps)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// The chamfer Type must match exactly. Only then are X, Y, DZ1 and DZ2 compared, each
            /// against the same Eps used for lengths.
            /// </summary>
            public static bool Chamfers(Chamfer ch1, Chamfer ch2)
            {
                //eсли тип разный то false
                if (ch1.Type != ch2.Type)
                {
                    return false;
                }
                if (Math.Abs(ch1.X - ch2.X) > x_Const.Eps)
                {
                    return false;
                }
                if (Math.Abs(ch1.Y - ch2.Y) > x_Const.Eps)
                {
                    return false;
                }
                if (Math.Abs(ch1.DZ1 - ch2.DZ1) > x_Const.Eps)
                {
                    return false;
                }
                if (Math.Abs(ch1.DZ2 - ch2.DZ2) > x_Const.Eps)
                {
                    return false;
                }
                return true;
            }

            public static bool Values(double d1, double d2)
            {
                if (Math.Abs(d1 - d2) > x_Const.Eps)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Uses Eps/100, a band a hundred times narrower than Values, for angle values.
            /// </summary>
            public static bool Angle(double d1, double d2)
            {
                if (Math.Abs(d1 - d2) > x_Const.Eps / 100)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Planes match when plane1's origin lies within Eps of plane2 and their normals are
            /// parallel within EpsAng. Angle_90 folds the angle into 0..π/2, so opposite normals
            /// still count as the same plane.
            /// </summary>
            public static bool Plane(GeometricPlane plane1, GeometricPlane plane2)
            {
                if (Distance.PointToPlane(plane1.Origin, plane2) > x_Const.Eps)
                {
                    return false;
                }
                if (x_Math.Vector.Angle_90(plane1.Normal, plane2.Normal) > x_Const.EpsAng)
                {
                    return false;
                }
                return true;
            }
        }
    }
}
