/*
 * Projects segments, lines and vectors onto a plane with Tekla's Projection.PointToPlane. Segments
 * and lines project their stored points. A vector has no position, so it is projected as the
 * difference between the projections of the global origin and of its tip, which removes its part
 * along the normal. The void methods change their argument, and the New methods build the result
 * in a new object.
 */
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace DrawWeldsInDWG
{
    static partial class x_Math
    {
        public static class Projection
        {
            public static void Segment(ref LineSegment segment, GeometricPlane plane)
            {
                ///проектирует отезок segment на плоскость plane
                if (segment == null) { return; }
                segment.Point1 = Tekla.Structures.Geometry3d.Projection.PointToPlane(segment.Point1, plane);
                segment.Point2 = Tekla.Structures.Geometry3d.Projection.PointToPlane(segment.Point2, plane);
            }

            public static LineSegment SegmentNew(LineSegment segment, GeometricPlane plane)
            {
                ///возвращает проекцию отезка segment на плоскость plane
                if (segment == null) { return null; }
                return new LineSegment()
                {
                    Point1 = Tekla.Structures.Geometry3d.Projection.PointToPlane(segment.Point1, plane),
                    Point2 = Tekla.Structures.Geometry3d.Projection.PointToPlane(segment.Point2, plane)
                };
            }

            public static void Line(Line line, GeometricPlane plane)
            {
                ///проектирует начало прямой на плоскость
                line.Origin = Tekla.Structures.Geometry3d.Projection.PointToPlane(line.Origin, plane);
            }

            public static Line LineNew(Line line, GeometricPlane plane)
            {
                ///возвращает проекцию прямой на плоскость
                Line l = x_New.Line(line);
                l.Origin = Tekla.Structures.Geometry3d.Projection.PointToPlane(l.Origin, plane);
                l.Direction = x_Math.Projection.VectorNew(l.Direction, plane);
                return l;
            }

            public static void Vector(Tekla.Structures.Geometry3d.Vector vector, GeometricPlane plane)
            {
                ///проектирует вектор на плоскость
                ///эффек аналогичен параллельному переносу
                Point p0 = Tekla.Structures.Geometry3d.Projection.PointToPlane(new Point(0, 0, 0), plane);
                Point p1 = Tekla.Structures.Geometry3d.Projection.PointToPlane(new Point(vector.X, vector.Y, vector.Z), plane);
                vector.X = p1.X - p0.X;
                vector.Y = p1.Y - p0.Y;
                vector.Z = p1.Z - p0.Z;
            }

            public static Tekla.Structures.Geometry3d.Vector VectorNew(Tekla.Structures.Geometry3d.Vector vector, GeometricPlane plane)
            {
                ///возвращает проекцию вектора на плоскость
                Point p0 = Tekla.Structures.Geometry3d.Projection.PointToPlane(new Point(0, 0, 0), plane);
                Point p1 = Tekla.Structures.Geometry3d.Projection.PointToPlane(new Point(vector.X, vector.Y, vector.Z), plane);
                return new Tekla.Structures.Geometry3d.Vector(p1.X - p0.X, p1.Y - p0.Y, p1.Z - p0.Z);
            }
        }
    }
}
