/*
 * Intersections between lines, segments, solids and planes, built on Tekla Geometry3d and
 * Solid.Intersect. Segment intersection finds the shortest segment between the two carrying lines
 * and rejects it when it falls outside either segment. Line-with-solid queries stretch the line
 * into a very long segment before calling Solid.Intersect. Plane-with-solid queries give Intersect
 * three points on the plane, built from its origin and two in-plane vectors from
 * x_Math.Vector.GetOrtogonalVectors, and use only the first polygon returned.
 */
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace DrawWeldsInDWG
{
    static partial class x_Math
    {
        public static class Intersection
        {
            public static Point LineAndLine(Line line1, Line line2)
            {
                // Takes Point1 of the shortest segment LineToLine finds between the two lines, so
                // skew lines still yield a point.
                return Tekla.Structures.Geometry3d.Intersection.LineToLine(line1, line2).Point1;
            }

            public static Point LineAndVector(Line line, Tekla.Structures.Geometry3d.Vector vector)
            {
                // The vector is treated as a line through the global origin, not through any point
                // of line.
                Line l = new Line(new Point(0, 0, 0), vector);
                return LineAndLine(line, l);
            }

            public static LineSegment SegmentAndSegment(LineSegment segment1, LineSegment segment2)
            {
                ///возвращает пересечение двух отрезков segment1 и segment2
                ///если отрезки не лежат в одной плоскости ничего страшного по идее, вернётся ближашая точка
                Line line1 = new Line(segment1.Point1, segment1.Point2);
                Line line2 = new Line(segment2.Point1, segment2.Point2);
                // LineToLine works on the infinite carrying lines, so the result still has to be
                // checked against both segments' ends.
                LineSegment segment = Tekla.Structures.Geometry3d.Intersection.LineToLine(line1, line2);
                if (segment == null) { return null; }
                Point p0 = Tekla.Structures.Geometry3d.Projection.PointToLine(segment.Point1, line1);
                // A point lies on a segment when its distances to both ends add up to the segment
                // length. With ends at 0 and 10, a point at 4 gives 4+6=10 and is inside, while a
                // point at 12 gives 12+2=14 > 10+Eps and is outside.
                if (Distance.PointToPoint(p0, segment1.Point1) + Distance.PointToPoint(p0, segment1.Point2) > segment1.Length() + x_Const.Eps)
                {
                    return null;
                }
                // Applies the same end test to segment2, using the projection of the same Point1
                // onto line2.
                Point p1 = Tekla.Structures.Geometry3d.Projection.PointToLine(segment.Point1, line2);
                if (Distance.PointToPoint(p1, segment2.Point1) + Distance.PointToPoint(p1, segment2.Point2) > segment2.Length() + x_Const.Eps)
                {
                    return null;
                }
                // Returns the whole shortest segment, whose two points coincide when the segments
                // truly cross.
                return segment;
            }

            public static System.Collections.ArrayList SolidAndLine(Tekla.Structures.Model.Solid solid, Point point1, Point point2)
            {
                ///возвращает точки пересечения с прямой, проходящей через point1 и point2
                double length = 1000000000;
                Tekla.Structures.Geometry3d.Vector v = new Tekla.Structures.Geometry3d.Vector(point2.X - point1.X, point2.Y - point1.Y, point2.Z - point1.Z);
                // point1 is pushed 1e9 forward along v and point2 1e9 backward, so the two ends
                // swap sides. The segment given to Intersect then reaches far beyond both given
                // points.
                Point extPoint1 = x_Math.Translate.PointNew(point1, v, length);
                Point extPoint2 = x_Math.Translate.PointNew(point2, v, -length);
                return solid.Intersect(extPoint1, extPoint2);
            }

            public static System.Collections.ArrayList SolidAndLine(Tekla.Structures.Model.Solid solid, Line line, Point point)
            {
                ///возвращает точки пересечения с прямой
                double length = 1000000;
                // Here point, not line.Origin, fixes where the line passes, with a half-length of
                // 1e6 each way along line.Direction.
                Point extPoint1 = x_Math.Translate.PointNew(point, line.Direction, length);
                Point extPoint2 = x_Math.Translate.PointNew(point, line.Direction, -length);
                return solid.Intersect(extPoint1, extPoint2);
            }

            public static List<Point> SolidAndPlane(Tekla.Structures.Model.Solid solid, GeometricPlane section)
            {
                Point p0 = x_New.Point(section.Origin);
                Point p1 = x_New.Point(section.Origin);
                Point p2 = x_New.Point(section.Origin);
                Tekla.Structures.Geometry3d.Vector dirX = section.Normal;
                Tekla.Structures.Geometry3d.Vector dirY, dirZ;
                // GetOrtogonalVectors returns two directions perpendicular to the normal. p1 and
                // p2 are the origin moved along them, giving three non-collinear points on the
                // plane.
                x_Math.Vector.GetOrtogonalVectors(out dirY, out dirZ, dirX);
                p1.Translate(dirY.X, dirY.Y, dirY.Z);
                p2.Translate(dirZ.X, dirZ.Y, dirZ.Z);
                System.Collections.ArrayList ptList = solid.Intersect(p0, p1, p2);
                List<Point> pL = new List<Point>();
                // The three-point Solid.Intersect returns a list of polygons, each an ArrayList of
                // points. Only the first polygon is copied out.
                if (ptList.Count == 0)
                {
                    return pL;
                }
                foreach (Point p in ptList[0] as System.Collections.ArrayList)
                {
                    pL.Add(p);
                }
                return pL;
            }

            public static System.Collections.ArrayList SolidAndPlaneArray(Tekla.Structures.Model.Solid solid, GeometricPlane section)
            {
                Point p0 = x_New.Point(section.Origin);
                Point p1 = x_New.Point(section.Origin);
                Point p2 = x_New.Point(section.Origin);
                Tekla.Structures.Geometry3d.Vector dirX = section.Normal;
                Tekla.Structures.Geometry3d.Vector dirY, dirZ;
                x_Math.Vector.GetOrtogonalVectors(out dirY, out dirZ, dirX);
                p1.Translate(dirY.X, dirY.Y, dirY.Z);
                p2.Translate(dirZ.X, dirZ.Y, dirZ.Z);
                System.Collections.ArrayList ptList = solid.Intersect(p0, p1, p2);
                // Uses the same plane setup as SolidAndPlane, but returns the first polygon's
                // ArrayList itself, or the empty outer list when nothing is cut.
                if (ptList.Count == 0)
                {
                    return ptList;
                }
                return ptList[0] as System.Collections.ArrayList;
            }

            public static List<Point> SolidAndPlane_PolyLine(Part part, GeometricPlane section)
            {
                ContourPlate cp = part as ContourPlate;
                // Non-contour parts, and contour plates with no booleans, use the solid section. A
                // contour plate with booleans is cut through its contour polygon instead, so the
                // booleans' cuts do not show in the result.
                if (cp == null)
                {
                    return x_Math.Intersection.SolidAndPlane(part.GetSolid(), section);
                }
                if (cp.GetBooleans().GetSize() == 0)
                {
                    return x_Math.Intersection.SolidAndPlane(part.GetSolid(), section);
                }
                List<Point> pL = new List<Point>();
                var ar = cp.Contour.ContourPoints;
                // The closing edge, from the last contour point back to the first, is tested
                // before the loop walks the other edges in order.
                Point ip = Tekla.Structures.Geometry3d.Intersection.LineSegmentToPlane(x_New.LineSegment(ar[ar.Count - 1] as ContourPoint,
                        ar[0] as ContourPoint), section);
                if (ip != null)
                {
                    pL.Add(ip);
                }
                for (int i = 1; i < ar.Count; i++)
                {
                    ContourPoint p1 = ar[i - 1] as ContourPoint;
                    ContourPoint p2 = ar[i] as ContourPoint;
                    // Each edge adds the single point LineSegmentToPlane returns, or nothing when
                    // it misses the plane.
                    ip = Tekla.Structures.Geometry3d.Intersection.LineSegmentToPlane(x_New.LineSegment(p1, p2), section);
                    if (ip != null)
                    {
                        pL.Add(ip);
                    }
                }
                return pL;
            }

            public static bool SolidAndPlaneYesNo(Tekla.Structures.Model.Solid solid, GeometricPlane section)
            {
                // Returns true when the first section polygon has any point.
                List<Point> pL = x_Math.Intersection.SolidAndPlane(solid, section);
                bool result = false;
                if (pL.Count > 0)
                {
                    result = true;
                }
                return result;
            }


        }
    }
}
