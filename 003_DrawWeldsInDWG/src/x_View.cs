/*
 * Models a drawing view's restriction box as six planes with outward normals. The planes are used
 * to test whether model points lie inside the box and to clip segments to it. The view also
 * removes drawing objects whose hatch offsets or arrowhead sizes equal the Key1 and Key2 values.
 */
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Drawing;


namespace DrawWeldsInDWG
{
    class x_View
    {
        public View Ref;

        private List<GeometricPlane> fld_planeList;
        /// <summary>
        /// DeleteOldWeld compares Key1 and Key2 by exact equality, so it finds only objects that
        /// carry exactly these values.
        /// </summary>
        public double Key1 = 1.23;
        public double Key2 = 4.56;

        public x_View(View view)
        {
            Ref = view;
            fld_planeList = new List<GeometricPlane>();

            Point max = x_New.Point(view.RestrictionBox.MaxPoint);
            Point min = x_New.Point(view.RestrictionBox.MinPoint);

            // Each face plane passes through its box corner with its normal pointing out of the
            // box, so a point counts as inside when it lies on or behind all six planes.
            GeometricPlane maxX = new GeometricPlane(max, new Vector(1, 0, 0 ));
            GeometricPlane maxY = new GeometricPlane(max, new Vector(0, 1, 0));
            GeometricPlane maxZ = new GeometricPlane(max, new Vector(0, 0, 1));
            GeometricPlane minX = new GeometricPlane(min, new Vector(-1, 0, 0));
            GeometricPlane minY = new GeometricPlane(min, new Vector(0, -1, 0));
            GeometricPlane minZ = new GeometricPlane(min,  new Vector(0, 0, -1));
            fld_planeList.Add(maxX);
            fld_planeList.Add(maxY);
            fld_planeList.Add(maxZ);
            fld_planeList.Add(minX);
            fld_planeList.Add(minY);
            fld_planeList.Add(minZ);

        }


        /// <summary>
        /// Clips segment p1-p2 to the box. If both ends are inside, they are returned as they are.
        /// Otherwise the supporting line is cut with each face, keeping only hits that are inside
        /// the box and no farther from the midpoint than half the length, so they lie on the
        /// segment itself. The first two points collected form the result, and fewer than two gives
        /// null.
        /// </summary>
        public LineSegment Intersection(Point p1, Point p2)
        {
            List<Point> pointList = new List<Point>();
            if (IsInside(p1)) pointList.Add(p1);
            if (IsInside(p2)) pointList.Add(p2);
            if (pointList.Count == 2)
            {
                return x_New.LineSegment(pointList[0], pointList[1]);
            }
            Point middle = x_Math.Middel.Point(p1, p2);
            double length = Distance.PointToPoint(p1, p2) / 2;
            Tekla.Structures.Geometry3d.Line segLine = new Tekla.Structures.Geometry3d.Line(p1, p2);
            foreach (GeometricPlane plane in fld_planeList)
            {
               
                Point p = Tekla.Structures.Geometry3d.Intersection.LineToPlane(segLine, plane);
                if (p == null) continue;
                if (!IsInside(p)) continue;
                if (Distance.PointToPoint(p, middle) > length) continue; 
                pointList.Add(p);
                if (pointList.Count == 2)
                {
                    return x_New.LineSegment(pointList[0], pointList[1]);
                }
            }

            return null;
        }
        public bool IsInside(Point p1)
        {
            foreach(GeometricPlane plane in fld_planeList)
            {
                if (!IsBackPlane(plane, p1))
                {
                    return false;
                }
            }
            return true;
        }

        private bool IsBackPlane(GeometricPlane plane, Point p1)
        {
            Point origin = plane.Origin;
            Vector normal = plane.Normal;
            // Signed distance along the outward normal: values below x_Const.Eps count as behind,
            // so a point on a face, within that tolerance, is inside.
            if (normal.X * (p1.X - origin.X) + 
                normal.Y * (p1.Y - origin.Y) +
                normal.Z * (p1.Z - origin.Z) < x_Const.Eps)
            {
                return true;
            }
            return false;
        }

        private bool IsBackPlane1(GeometricPlane plane, Point p1)
        {
            Vector vec =  x_New.Vector(Projection.PointToPlane(p1, plane), p1);
            if (x_Math.Vector.IsZero(vec)) return true;
            if (!x_Math.Vector.CoDirectional(vec, plane.Normal)) return true;
            return false;
        }

        public void DeleteOldWeld()
        {
            DrawingObjectEnumerator enumerator = Ref.GetObjects();
            while (enumerator.MoveNext())
            {
                // Polygons and circles are matched on hatch X and Y offsets, while lines and texts
                // are matched on arrowhead width and height, against Key1 and Key2 respectively.
                Polygon c = enumerator.Current as Polygon;
                Tekla.Structures.Drawing.Line l = enumerator.Current as Tekla.Structures.Drawing.Line;
                Text t = enumerator.Current as Text;
                Circle cir = enumerator.Current as Circle;
                if (c != null && c.Attributes.Hatch.OffsetX == Key1 && c.Attributes.Hatch.OffsetY == Key2)
                {
                    c.Delete();
                }
                if(l != null && l.Attributes.Arrowhead.Width == Key1 && l.Attributes.Arrowhead.Height == Key2)
                {
                    l.Delete();
                }

                if (t != null && t.Attributes.ArrowHead.Width == Key1 && t.Attributes.ArrowHead.Height == Key2)
                {
                    t.Delete();
                }
                if (cir != null && cir.Attributes.Hatch.OffsetX == Key1 && cir.Attributes.Hatch.OffsetY == Key2)
                {
                    cir.Delete();
                }
            }
        }

    }
}
