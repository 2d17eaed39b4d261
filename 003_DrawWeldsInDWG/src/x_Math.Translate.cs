/*
 * Moves points, lines, segments and planes along a direction. Overloads without a length move by
 * the vector itself. Those with a length first normalize a copy of the direction to that length,
 * so only its direction matters. Lines and planes move by translating their Origin, and segments
 * move both end points. The void overloads change the point they are given, including a point held
 * by a line, segment or plane, and the New overloads move a new point or a line or plane made from
 * the input.
 */
using System;
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace DrawWeldsInDWG
{
    static partial class x_Math
    {
        public static class Translate
        {
            public static Point PointNew(Point Point, Tekla.Structures.Geometry3d.Vector Dir)
            {
                ///возвращает точку Point транслированная в направлении Dir
                Point p = new Point(Point);
                p.Translate(Dir.X, Dir.Y, Dir.Z);
                return p;
            }

            public static void Point(Point Point, Tekla.Structures.Geometry3d.Vector Dir)
            {
                ///транслирует точку Point в направлении Dir
                Point.Translate(Dir.X, Dir.Y, Dir.Z);
            }

            public static void Point(Point Point, Tekla.Structures.Geometry3d.Vector Dir, double Length)
            {
                ///транслирует точку Point в направлении Dir
                if (Length == 0) { return; }
                Tekla.Structures.Geometry3d.Vector v = new Tekla.Structures.Geometry3d.Vector(Dir.X, Dir.Y, Dir.Z);
                v.Normalize(Length);
                Point.Translate(v.X, v.Y, v.Z);
            }

            public static Point PointNew(Point Point, Tekla.Structures.Geometry3d.Vector Dir, double Length)
            {
                ///возвращает точку Point транслированная в направлении Dir
                Tekla.Structures.Geometry3d.Vector v = new Tekla.Structures.Geometry3d.Vector(Dir.X, Dir.Y, Dir.Z);
                // The input point is copied first, so Point keeps its position.
                Point p = new Point(Point);
                v.Normalize(Length);
                p.Translate(v.X, v.Y, v.Z);
                return p;
            }

            public static Line LineNew(Line line, Tekla.Structures.Geometry3d.Vector Dir)
            {
                ///возвращает прямую Line, транслированная в направлении Dir
                Line l = x_New.Line(line);
                // The line from x_New.Line is the one whose Origin moves, by Dir exactly as given.
                x_Math.Translate.Point(l.Origin, Dir);
                return l;
            }

            public static Line LineNew(Line line, Tekla.Structures.Geometry3d.Vector Dir, double Length)
            {
                ///возвращает прямую Line, транслированная в направлении Dir
                Line l = x_New.Line(line);
                x_Math.Translate.Point(l.Origin, Dir, Length);
                return l;
            }

            public static void Line(ref Line Line, Point Point, double Length)
            {
                ///транслирует прямую Line в направлении к точке Point 
                Point Origin = Tekla.Structures.Geometry3d.Projection.PointToLine(Point, Line);
                Tekla.Structures.Geometry3d.Vector v = new Tekla.Structures.Geometry3d.Vector(Point.X - Origin.X, Point.Y - Origin.Y, Point.Z - Origin.Z);
                x_Math.Translate.Point(Line.Origin, v, Length);
            }

            public static Line LineNew(Line Line, Point Point, double Length)
            {
                ///транслирует прямую Line в направлении к точке Point 
                Line l = x_New.Line(Line.Origin, Line.Direction);
                // Builds a line from Line's Origin and Direction through x_New.Line and moves it
                // by the perpendicular rule of Line.
                x_Math.Translate.Line(ref l, Point, Length);
                return l;
            }

            public static void Line(ref Line Line, Tekla.Structures.Geometry3d.Vector Dir, double Length)
            {
                x_Math.Translate.Point(Line.Origin, Dir, Length);
            }

            public static void Segment(LineSegment segment, Tekla.Structures.Geometry3d.Vector Dir, double Length)
            {
                // Both ends move by the same offset, which keeps the segment's length and
                // direction.
                x_Math.Translate.Point(segment.Point1, Dir, Length);
                x_Math.Translate.Point(segment.Point2, Dir, Length);
            }

            public static LineSegment SegmentNew(LineSegment segment, Tekla.Structures.Geometry3d.Vector Dir, double Length)
            {
                LineSegment ls = new LineSegment();
                ls.Point1 = x_Math.Translate.PointNew(segment.Point1, Dir, Length);
                ls.Point2 = x_Math.Translate.PointNew(segment.Point2, Dir, Length);
                return ls;
            }

            public static GeometricPlane PlaneNew(GeometricPlane Plane, Tekla.Structures.Geometry3d.Vector Dir, double Length)
            {
                // The new plane gets its own Origin and Normal objects, so moving its origin
                // leaves Plane untouched.
                GeometricPlane pl = new GeometricPlane(new Point(Plane.Origin.X, Plane.Origin.Y, Plane.Origin.Z),
                    new Tekla.Structures.Geometry3d.Vector(Plane.Normal.X, Plane.Normal.Y, Plane.Normal.Z));
                x_Math.Translate.Point(pl.Origin, Dir, Length);
                return pl;
            }

            public static void Plane(GeometricPlane Plane, Tekla.Structures.Geometry3d.Vector Dir, double Length)
            {
                // Moves the given plane's Origin and keeps its normal.
                x_Math.Translate.Point(Plane.Origin, Dir, Length);
            }
        }
    }
}
