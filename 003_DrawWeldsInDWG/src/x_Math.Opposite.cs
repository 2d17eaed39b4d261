/*
 * Reverses vectors and plane normals by negating each component. The void methods change the
 * object passed in, so every holder of that vector or plane sees the flip. The New methods return
 * a new vector, or the plane from x_New.GeometricPlane with its normal negated.
 */
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace DrawWeldsInDWG
{
    static partial class x_Math
    {
        public static class Opposite
        {
            public static Tekla.Structures.Geometry3d.Vector VectorNew(Tekla.Structures.Geometry3d.Vector vector)
            {
                return new Tekla.Structures.Geometry3d.Vector(-vector.X, -vector.Y, -vector.Z);
            }

            public static void Vector(Tekla.Structures.Geometry3d.Vector vector)
            {
                vector.X = -vector.X;
                vector.Y = -vector.Y;
                vector.Z = -vector.Z;
            }

            /// <summary>
            /// Only the normal flips and the origin stays, so the plane is the same set of points
            /// facing the other way.
            /// </summary>
            public static void Plane(GeometricPlane plane)
            {
                plane.Normal.X = -plane.Normal.X;
                plane.Normal.Y = -plane.Normal.Y;
                plane.Normal.Z = -plane.Normal.Z;
            }

            public static GeometricPlane PlaneNew(GeometricPlane plane)
            {
                GeometricPlane pl = x_New.GeometricPlane(plane);
                pl.Normal.X = -pl.Normal.X;
                pl.Normal.Y = -pl.Normal.Y;
                pl.Normal.Z = -pl.Normal.Z;
                return pl;
            }
        }
    }
}
