/*
 * Vector helpers: angles, length, tests for zero, parallel, orthogonal and same direction, a
 * perpendicular pair for a normal, and sign rules. Angle_180 gives the unsigned angle from the
 * clamped dot-product cosine, and Angle_90 folds it into 0..π/2 so the sign of a direction does
 * not matter. VectorRules and CheckRule take a vector into global coordinates through the model's
 * current work plane and flip it when it points away from the nearest global axis, giving
 * directions a consistent sign. AlignVector snaps a vector to the nearest axis of a given
 * coordinate system, keeping the vector's sense.
 */
using System;
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace DrawWeldsInDWG
{
    static partial class x_Math
    {
        public static class Vector
        {
            public static double Angle_180(Tekla.Structures.Geometry3d.Vector v1, Tekla.Structures.Geometry3d.Vector v2)
            {
                ///находит угол между векторами v1 и v2
                double s = v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
                double l = Length(v1) * Length(v2);
                double a = s / l;
                if (a > 1)
                {
                    a = 1;
                }
                if (a < -1)
                {
                    a = -1;
                }
                return Math.Acos(a);
            }

            public static double Angle_90(Tekla.Structures.Geometry3d.Vector v1, Tekla.Structures.Geometry3d.Vector v2)
            {
                // For example, 135° becomes 45°, so a vector and its reverse give the same result.
                double angle = Angle_180(v1, v2);
                if (angle > Math.PI / 2.0)
                {
                    angle = Math.PI - angle;
                }
                return angle;
            }

            public static double Length(Tekla.Structures.Geometry3d.Vector v)
            {
                return Math.Sqrt(v.X * v.X + v.Y * v.Y + v.Z * v.Z);
            }

            public static bool VectorRules(Model model, Tekla.Structures.Geometry3d.Vector vector)
            {
                // vector is read in the current work plane's coordinates. Its tip and the origin
                // are both sent to global and subtracted, so only rotation applies.
                Matrix matr = model.GetWorkPlaneHandler().GetCurrentTransformationPlane().TransformationMatrixToGlobal;
                Point p0 = new Point(vector.X, vector.Y, vector.Z);
                Point o = matr.Transform(new Point(0, 0, 0));
                p0 = matr.Transform(p0);
                // Reassigning the parameter makes the rest of the method use the global version,
                // and the caller's vector is not changed here.
                vector = x_New.Vector(o, p0);

                Tekla.Structures.Geometry3d.Vector vX = new Tekla.Structures.Geometry3d.Vector(1, 0, 0);
                Tekla.Structures.Geometry3d.Vector vY = new Tekla.Structures.Geometry3d.Vector(0, 1, 0);
                Tekla.Structures.Geometry3d.Vector vZ = new Tekla.Structures.Geometry3d.Vector(0, 0, 1);
                // The axis with the smallest folded angle wins, with ties kept in X, Y, Z order,
                // and the result says whether vector lies within 90° of that axis's positive side.
                // With the work plane global, (-3,1,0) is nearest X at 161.6°, so the result is
                // false and CheckRule flips it to (3,-1,0).
                double angleX = Angle_90(vector, vX);
                double angleY = Angle_90(vector, vY);
                double angleZ = Angle_90(vector, vZ);
                if (angleY < angleX)
                {
                    angleX = angleY;
                    vX = vY;
                }
                if (angleZ < angleX)
                {
                    angleX = angleZ;
                    vX = vZ;
                }
                return CoDirectional(vector, vX);
            }

            public static void CheckRule(Model model, Tekla.Structures.Geometry3d.Vector vector)
            {
                if (!VectorRules(model, vector))
                {
                    x_Math.Opposite.Vector(vector);
                }
            }

            public static void CheckRule(Model model, ref x_CoordinateSystem coordSys)
            {
                // Each axis is checked on its own, so flipping an odd number of axes reverses the
                // system's handedness.
                if (!VectorRules(model, coordSys.AxisOX))
                {
                    x_Math.Opposite.Vector(coordSys.AxisOX);
                }
                if (!VectorRules(model, coordSys.AxisOY))
                {
                    x_Math.Opposite.Vector(coordSys.AxisOY);
                }
                if (!VectorRules(model, coordSys.AxisOZ))
                {
                    x_Math.Opposite.Vector(coordSys.AxisOZ);
                }
            }
            
            public static bool IsZero(Tekla.Structures.Geometry3d.Vector v)
            {
                // This is a per-component box test against Eps, so its outcome depends on the
                // vector's scale.
                if (Math.Abs(v.X) > x_Const.Eps)
                {
                    return false;
                }
                if (Math.Abs(v.Y) > x_Const.Eps)
                {
                    return false;
                }
                if (Math.Abs(v.Z) > x_Const.Eps)
                {
                    return false;
                }
                return true;
            }
            
            public static bool IsParallel(Tekla.Structures.Geometry3d.Vector v1, Tekla.Structures.Geometry3d.Vector v2)
            {
                return Parallel.VectorToVector(v1, v2);
            }

            public static bool IsOrtogonal(Tekla.Structures.Geometry3d.Vector v1, Tekla.Structures.Geometry3d.Vector v2)
            {
                double angle = x_Math.Vector.Angle_90(v1, v2);
                // The vectors count as orthogonal when the folded angle is within EpsAng of π/2.
                if (angle < Math.PI / 2 - x_Const.EpsAng)
                {
                    return false;
                }
                return true;
            }

            public static bool CoDirectional(Tekla.Structures.Geometry3d.Vector v1, Tekla.Structures.Geometry3d.Vector v2)
            {
                // An angle of up to and including 90° counts as the same direction, while
                // CoDirectionalStrong without an angle asks for 45°.
                return CoDirectionalStrong(v1, v2, Math.PI / 2);
            }

            public static bool CoDirectionalStrong(Tekla.Structures.Geometry3d.Vector v1, Tekla.Structures.Geometry3d.Vector v2)
            {
                return CoDirectionalStrong(v1, v2, Math.PI / 4);
            }

            public static bool CoDirectionalStrong(Tekla.Structures.Geometry3d.Vector v1, Tekla.Structures.Geometry3d.Vector v2, double angle)
            {
                if (x_Math.Vector.Angle_180(v1, v2) > angle)
                {
                    return false;
                }
                return true;
            }

            public static void GetOrtogonalVectors(out Tekla.Structures.Geometry3d.Vector dirX, out Tekla.Structures.Geometry3d.Vector dirY, Tekla.Structures.Geometry3d.Vector normal)
            {
                dirX = new Tekla.Structures.Geometry3d.Vector(0, 0, 0);
                // dirX gets a 1 in every component where normal is zero, so its dot product with
                // normal is zero, and index counts the nonzero components. For example, normal
                // (1,0,0) gives dirX (0,1,1).
                int index = 0;
                if (x_Math.Compare.Values(normal.X, 0))
                {
                    dirX.X = 1;
                }
                else
                {
                    index++;
                }
                if (x_Math.Compare.Values(normal.Y, 0))
                {
                    dirX.Y = 1;
                }
                else
                {
                    index++;
                }
                if (x_Math.Compare.Values(normal.Z, 0))
                {
                    dirX.Z = 1;
                }
                else
                {
                    index++;
                }
                // With no zero component, (1,1,z) is orthogonal when nx+ny+nz·z=0, hence
                // z=-(nx+ny)/nz. For normal (1,2,3), dirX is (1,1,-1) and the dot product is
                // 1+2-3=0.
                if (index == 3)
                {
                    dirX.X = 1;
                    dirX.Y = 1;
                    dirX.Z = -(normal.X + normal.Y) / normal.Z;
                }
                // dirX is scaled to length 100, and dirY = normal × dirX is perpendicular to both
                // with length 100·|normal|. For normal (0,0,1), dirX is about (70.71,70.71,0) and
                // dirY about (-70.71,70.71,0).
                double length = 100;
                dirX.Normalize(length);
                dirY = normal.Cross(dirX);
            }

            public static Tekla.Structures.Geometry3d.Vector AlignVector(ref Tekla.Structures.Geometry3d.Vector vector, x_CoordinateSystem coorSys)
            {
                // Picks the axis with the smallest folded angle, with ties favouring OX and then
                // OY. The picked vector is reversed when it is more than 90° from vector, so
                // (-1,0.2,0) against the global axes gives (-1,0,0).
                double angle1 = Angle_90(vector, coorSys.AxisOX);
                double angle2 = Angle_90(vector, coorSys.AxisOY);
                double angle3 = Angle_90(vector, coorSys.AxisOZ);
                Tekla.Structures.Geometry3d.Vector nVector = null;
                if ((angle1 <= angle2) && (angle1 <= angle3))
                {
                    nVector = x_New.Vector(coorSys.AxisOX);
                }
                if ((angle2 < angle1) && (angle2 <= angle3))
                {
                    nVector = x_New.Vector(coorSys.AxisOY);
                }
                if ((angle3 < angle1) && (angle3 < angle2))
                {
                    nVector = x_New.Vector(coorSys.AxisOZ);
                }
                if (!CoDirectional(nVector, vector))
                {
                    x_Math.Opposite.Vector(nVector);
                }
                return nVector;
            }

            public static Tekla.Structures.Geometry3d.Vector Summ(Tekla.Structures.Geometry3d.Vector v1, Tekla.Structures.Geometry3d.Vector v2)
            {
                return new Tekla.Structures.Geometry3d.Vector(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z);
            }
        }
    }
}
