/*
 * Midpoint helpers: the midpoint of two points, found by averaging each coordinate, and a midway
 * plane. That plane's origin is the midpoint of both origins, and its normal is taken from plane1
 * only.
 */
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;


namespace DrawWeldsInDWG
{
    static partial class x_Math
    {
        public static class Middel
        {
            public static Point Point(Point p1, Point p2)
            {
                // For example, (0,0,0) and (10,4,2) give (5,2,1).
                return new Point((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, (p1.Z + p2.Z) / 2);
            }

            public static GeometricPlane Plane(GeometricPlane plane1, GeometricPlane plane2)
            {
                GeometricPlane mP = new GeometricPlane();
                mP.Origin = Point(plane1.Origin, plane2.Origin);
                mP.Normal = x_New.Vector(plane1.Normal);
                return mP;
            }
        }
        
    }
}
