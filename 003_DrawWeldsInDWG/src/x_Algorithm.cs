/*
 * Point-search helpers over lists of Tekla points. They find the point nearest to a point or a
 * plane, the nearest one within a distance limit, the nearest one in a given direction, the
 * farthest one, and the average point. Each search is a single linear pass that keeps the best
 * distance seen so far, and most of them return null when no point qualifies.
 */
using System.Collections.Generic;
using System.Collections;
using Tekla.Structures.Geometry3d;
using Tekla.Structures;

namespace DrawWeldsInDWG
{
    static class x_Algorithm
    {
        public static class PointList
        {
            /// <summary>
            /// This works like the plain nearest search, except that points which
            /// x_Math.Compare.Points matches with exception are skipped, so a caller can get the
            /// nearest point other than a given one.
            /// </summary>
            public static Point NearestPoint(ArrayList pointList, Point origin, Point exception)
            {
                double dist = double.MaxValue;
                Point result = null;
                foreach (Point p in pointList)
                {
                    double input = Tekla.Structures.Geometry3d.Distance.PointToPoint(origin, p);
                    if (input < dist && !x_Math.Compare.Points(p, exception))
                    {
                        dist = input;
                        result = p;
                    }
                }
                return result;
            }

            public static Point NearestPoint(ArrayList pointList, Point point)
            {
                double dist = double.MaxValue;
                Point result = null;
                foreach (Point p in pointList)
                {
                    
                    double input = Tekla.Structures.Geometry3d.Distance.PointToPoint(point, p);
                    if (input < dist)
                    {
                        dist = input;
                        result = p;
                    }
                }
                return result;
            }
            /// <summary>
            /// Distance is tested first and direction second. A closer point wins only if the
            /// vector from point to it is co-directional with dir as x_Math.Vector judges it;
            /// otherwise the current best is kept. The result is null if no point lies in that
            /// direction.
            /// </summary>
            public static Point NearestPoint(ArrayList pointList, Point point, Vector dir)
            {
                double dist = double.MaxValue;
                Point result = null;
                foreach (Point p in pointList)
                {
                    double input = Tekla.Structures.Geometry3d.Distance.PointToPoint(point, p);
                    if (input < dist)
                    {
                        Vector vec = x_New.Vector(point, p);
                        if (x_Math.Vector.CoDirectional(dir, vec))
                        {
                            dist = input;
                            result = p;
                        }
                    }
                }
                return result;

            }

            /// <summary>
            /// Here dist is an upper limit rather than a result: only points strictly closer than
            /// it count, and it shrinks to each new best. With dist 10 and points at 12 and 7, the
            /// point at 7 is returned; if none is under 10, the result is null.
            /// </summary>
            public static Point NearestPoint(ArrayList pointList, Point anchor, double dist)
            {
                Point result = null;
                foreach (Point p in pointList)
                {
                    double input = Tekla.Structures.Geometry3d.Distance.PointToPoint(anchor, p);
                    if (input < dist)
                    {
                        dist = input;
                        result = p;
                    }
                }
                return result;

            }

            /// <summary>
            /// Unlike NearestPoint, this returns every point strictly within dist of anchor, in
            /// list order, and an empty list when none qualify.
            /// </summary>
            public static ArrayList NearestPointList(ArrayList pointList, Point anchor, double dist)
            {
                ArrayList resultList = new ArrayList();
                foreach (Point p in pointList)
                {

                    if (Tekla.Structures.Geometry3d.Distance.PointToPoint(anchor, p) < dist)
                    {
                        resultList.Add(p);
                    }
                }
                return resultList;
            }

            /// <summary>
            /// First finds the nearest point within dist of anchor, then sets second to the point
            /// nearest to that result, skipping points that match the result. If nothing lies
            /// within dist, the result is null and second instead gets the point farthest from
            /// anchor.
            /// </summary>
            public static Point NearestPoint(ArrayList pointList, Tekla.Structures.Geometry3d.Point anchor, double dist, out Point second)
            {
                Point result = null;
                second = null;
                double dist1 = dist;
                double dist2 = double.MaxValue;
                foreach (Point p in pointList)
                {
                    double input = Tekla.Structures.Geometry3d.Distance.PointToPoint(anchor, p);
                    if (input < dist1)
                    {
                        dist1 = input;
                        result = p;
                    }
                }
                if (result == null)
                {
                    second = FindeRemotePoint(pointList, anchor);
                    return result;
                }
                foreach (Point p in pointList)
                {
                    if (!x_Math.Compare.Points(p, result))
                    {
                        double input = Tekla.Structures.Geometry3d.Distance.PointToPoint(result, p);
                        if (input < dist2)
                        {
                            dist2 = input;
                            second = p;
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// Plane version of the limited search: dist caps the point-to-plane distance, and the
            /// result is null when no point is closer than that.
            /// </summary>
            public static Point NearestPointToPlane(ArrayList pointList, GeometricPlane anchorPlane, double dist)
            {
                Point result = null;
                foreach (Point p in pointList)
                {
                    double input = Distance.PointToPlane(p, anchorPlane);
                    if (input < dist)
                    {
                        dist = input;
                        result = p;
                    }
                }
                return result;

            }

            public static Point NearestPointToPlane(ArrayList pointList, GeometricPlane plane, Point exception)
            {
                double dist = double.MaxValue;
                Point result = null;
                foreach (Point p in pointList)
                {
                    double input = Tekla.Structures.Geometry3d.Distance.PointToPlane(p, plane);
                    if (input < dist && !x_Math.Compare.Points(p, exception))
                    {
                        dist = input;
                        result = p;
                    }
                }
                return result;
            }

            /// <summary>
            /// maxDist starts at zero and only strictly larger distances replace it, so a point
            /// coinciding with point is never picked. Null comes back for an empty list or for one
            /// whose points all coincide with point.
            /// </summary>
            public static Point FindeRemotePoint(List<Point> list, Point point)
            {
                double maxDist = 0.0;
                Point p1 = null;
                foreach (Point p in list)
                {
                    double input = Tekla.Structures.Geometry3d.Distance.PointToPoint(point, p);
                    if (input > maxDist)
                    {
                        maxDist = input;
                        p1 = p;
                    }
                }
                return p1;
            }

            public static Point FindeRemotePoint(ArrayList list, Point point)
            {
                double maxDist = 0.0;
                Point p1 = null;
                foreach (Point p in list)
                {
                    double input = Tekla.Structures.Geometry3d.Distance.PointToPoint(point, p);
                    if (input > maxDist)
                    {
                        maxDist = input;
                        p1 = p;
                    }
                }
                return p1;
            }


            /// <summary>
            /// Averages the coordinates, so (0,0,0) and (2,4,6) give (1,2,3). An empty list divides
            /// zero by zero, which makes every coordinate NaN.
            /// </summary>
            public static Point PointListCOG(ArrayList list)
            {
                Point point = new Point(0, 0, 0);
                foreach (Point p in list)
                {
                    point.X += p.X;
                    point.Y += p.Y;
                    point.Z += p.Z;
                }
                point.X = point.X / list.Count;
                point.Y = point.Y / list.Count;
                point.Z = point.Z / list.Count;
                return point;
            }


        }
    }
}
