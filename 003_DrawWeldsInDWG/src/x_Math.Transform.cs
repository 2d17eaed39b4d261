/*
 * Moves vectors, points and planes between coordinate systems. Points go through the source
 * system's to-global matrix and then the target's to-local matrix. Vectors and plane normals are
 * carried as the segment from the origin to their tip with both ends transformed, so any
 * translation in the matrix cancels and only its rotation applies.
 */
using System.Linq;
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace DrawWeldsInDWG
{
    static partial class x_Math
    {
        public static class Transform
        {
            public static Tekla.Structures.Geometry3d.Vector VectorNew(Tekla.Structures.Geometry3d.Vector v, Matrix matrix)
            {
                Point pv1 = new Point(0, 0, 0);
                Point pv2 = x_New.Point(v);
                pv1 = matrix.Transform(pv1);
                pv2 = matrix.Transform(pv2);
                // Transforming the tip alone would add the matrix translation, and subtracting the
                // transformed origin removes it.
                return x_New.Vector(pv1, pv2);
            }

            public static Point PointNew(Point point, TransformationPlane from, TransformationPlane to)
            {
                // point is read in from's local coordinates and returned in to's local
                // coordinates.
                Point p = from.TransformationMatrixToGlobal.Transform(point);
                p = to.TransformationMatrixToLocal.Transform(p);
                return p;
            }

            public static GeometricPlane PlaneNew(GeometricPlane plane, TransformationPlane from, TransformationPlane to)
            {
                Point p0 = plane.Origin;
                Point p1 = new Point(0, 0, 0);
                Point p2 = x_New.Point(plane.Normal);
	
	            //from
	            p0 = from.TransformationMatrixToGlobal.Transform(p0);
	            p1 = from.TransformationMatrixToGlobal.Transform(p1);
	            p2 = from.TransformationMatrixToGlobal.Transform(p2);
	
	            //to
	            p0 = to.TransformationMatrixToLocal.Transform(p0);
	            p1 = to.TransformationMatrixToLocal.Transform(p1);
	            p2 = to.TransformationMatrixToLocal.Transform(p2);

                return new GeometricPlane(p0, x_New.Vector(p1, p2));
            }
        }
    }
}
