/*
 * Represents a weld as a flat band in the XY plane, made of its start-end segment with Z dropped,
 * a width, and two end planes whose normals point away from the band. Intersection compares two
 * parallel bands and returns the pieces of the other weld that stick out past this band's ends,
 * projected onto that weld's 3D line. IntersectionSegment tests whether a segment crosses or sits
 * inside this band.
 */
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace DrawWeldsInDWG
{
    class x_WeldArea
    {
        public x_Weld Weld;
        /// <summary>
        /// Z keeps the weld's midpoint height, because the band geometry itself lies at Z 0.
        /// </summary>
        public double Z;
        public Line CenterLine;
        public LineSegment CenterSegment;
        public double Width;
        public GeometricPlane StartBorder;
        public GeometricPlane EndBorder;
        public Vector Dir;
        public Vector DirCros;
        public Line WeldLine;

        /// <summary>
        /// Width is twice the given value by default. For a T_conn weld, the centre is shifted
        /// sideways along DirOut projected onto XY by width/2 + 0.1, and Width becomes width; with
        /// width 6 the shift is 3.1 and Width is 6 instead of 12.
        /// </summary>
        public x_WeldArea(x_Weld w, double width)
        {
            Weld = w;
            Z = w.MiddlePoint.Z;
            Width = 2 * width;
            WeldLine = x_New.Line(w.StartPoint, w.EndPoint);

            Point start = new Point(w.StartPoint.X, w.StartPoint.Y, 0);
            Point end = new Point(w.EndPoint.X, w.EndPoint.Y, 0);
            CenterSegment = x_New.LineSegment(start, end);
            CenterLine = x_New.Line(start, end);
            Dir = x_New.Vector(start, end);
            StartBorder = new GeometricPlane(start, x_Math.Opposite.VectorNew(Dir));
            EndBorder = new GeometricPlane(end, Dir);
            if (w.PartPos == x_Weld.RelativePosition.T_conn)
            {
                GeometricPlane planeXY = new GeometricPlane(new Point(0, 0, 0), new Vector(0, 0, 1));
                Vector vec = x_Math.Projection.VectorNew(w.DirOut, planeXY);
                x_Math.Translate.Segment(CenterSegment, vec, width / 2 + 0.1);
                x_Math.Translate.Line(ref CenterLine, vec, width / 2 + 0.1);
                Width = width;
            }

        }

        /// <summary>
        /// Returns null when the bands are not parallel, lie too far apart, or when the other band
        /// lies wholly past one end. Otherwise the list holds at most two pieces, and it may be
        /// empty. Each piece runs from where rec crosses a border to rec's endpoint on the outer
        /// side. Pieces no longer than 5 times the view scale are dropped (50 at scale 10), and the
        /// ends of the rest are projected onto rec's WeldLine.
        /// </summary>
        public List<LineSegment> Intersection(x_WeldArea rec, x_View view)
        {
            List<LineSegment> segList = new List<LineSegment>();
            if (!x_Math.Vector.IsParallel(this.Dir, rec.Dir)) return null;
            if (Distance.PointToLine(this.CenterSegment.Point1, rec.CenterLine) > (Width + rec.Width) / 2) return null;
            if (IsOutSide(StartBorder, rec.CenterSegment.Point1) &&
                IsOutSide(StartBorder, rec.CenterSegment.Point2)) return null;
            if (IsOutSide(EndBorder, rec.CenterSegment.Point1) &&
                IsOutSide(EndBorder, rec.CenterSegment.Point2)) return null;

            Point p1 = Tekla.Structures.Geometry3d.Intersection.LineSegmentToPlane(rec.CenterSegment, StartBorder);
            if (p1 != null)
            {
                LineSegment seg1 = new LineSegment();
                seg1.Point1 = p1;
                Vector dir = x_New.Vector(p1, rec.CenterSegment.Point1);
                if (x_Math.Vector.CoDirectionalStrong(dir, StartBorder.Normal))
                {
                    seg1.Point2 = rec.CenterSegment.Point1;
                }
                else seg1.Point2 = rec.CenterSegment.Point2;
                if (seg1.Length() > 5 * view.Ref.Attributes.Scale)
                {
                    segList.Add(seg1);
                }
            }

            Point p2 = Tekla.Structures.Geometry3d.Intersection.LineSegmentToPlane(rec.CenterSegment, EndBorder);
            if (p2 != null)
            {
                LineSegment seg2 = new LineSegment();
                seg2.Point1 = p2;
                Vector dir = x_New.Vector(p2, rec.CenterSegment.Point1);
                if (x_Math.Vector.CoDirectionalStrong(dir, EndBorder.Normal))
                {
                    seg2.Point2 = rec.CenterSegment.Point1;
                }
                else seg2.Point2 = rec.CenterSegment.Point2;
                if (seg2.Length() > 5 * view.Ref.Attributes.Scale)
                {
                    segList.Add(seg2);
                }
            }
            foreach (LineSegment segment in segList)
            {
                segment.Point1 = Projection.PointToLine(segment.Point1, rec.WeldLine);
                segment.Point2 = Projection.PointToLine(segment.Point2, rec.WeldLine);
            }

            return segList;
        }

        public bool IntersectionSegment(LineSegment segment)
        {

            // dir is Dir turned a quarter turn in the XY plane, which is the sideways direction of
            // the band used to place its two edge copies.
            Vector dir = new Vector(Dir.Y, -(Dir.X), 0);
            LineSegment copySegment1 = x_Math.Translate.SegmentNew(this.CenterSegment, dir, 0.5 * Width);
            LineSegment copySegment2 = x_Math.Translate.SegmentNew(this.CenterSegment, dir, -0.5 * Width);
            if (x_Math.Intersection.SegmentAndSegment(segment, copySegment1) != null) return true;
            if (x_Math.Intersection.SegmentAndSegment(segment, this.CenterSegment) != null) return true;
            if (x_Math.Intersection.SegmentAndSegment(segment, copySegment2) != null) return true;

            // This is the fallback for a segment that lies inside the band but crosses none of the
            // three lines. Its midpoint must be within 0.6 Width of the centre line, and its
            // summed distances to both borders must be under the band length plus 10, which allows
            // only a small overshoot past an end.
            Point segMiddle = x_Math.Middel.Point(segment.Point1, segment.Point2);
            double dist1 = Distance.PointToLine(segMiddle, CenterLine);
            double dist2 = Distance.PointToPlane(segMiddle, StartBorder) + Distance.PointToPlane(segMiddle, EndBorder);

            if (dist1 < this.Width * 0.6 && dist2 < this.CenterSegment.Length() + 10)
            {

                return true;
            }
            return false;
        }

        private bool IsOutSide(GeometricPlane plane, Point p1)
        {
            Point origin = plane.Origin;
            Vector normal = plane.Normal;
            // A value above -x_Const.Eps puts the point on the plane or in front of it, and since
            // both border normals point away from the band, that is outside.
            if (normal.X * (p1.X - origin.X) +
                normal.Y * (p1.Y - origin.Y) +
                normal.Z * (p1.Z - origin.Z) > -x_Const.Eps)
            {
                return true;
            }
            return false;
        }
    }
}
