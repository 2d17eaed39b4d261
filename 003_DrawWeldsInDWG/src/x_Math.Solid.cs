/*
 * Tests whether a point is inside a solid by ray casting. A segment from the point reaching 1e9
 * units along the (1,1,1) diagonal is intersected with the solid, and an odd number of crossings
 * means inside. No crossings, or an even number, gives false.
 */
using System;
using System.Linq;
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace DrawWeldsInDWG
{
    static partial class x_Math
    {
        public static class Solid
        {
            public static bool PointIsInside(Tekla.Structures.Model.Solid solid, Point p)
            {
                ///Определяет, лежит ли точка points внутри твёрдого тела solid
                double length = 1000000000;
                Point p2 = new Point(p);
                Tekla.Structures.Geometry3d.Vector v = new Tekla.Structures.Geometry3d.Vector(1, 1, 1);
                v.Normalize(length);
                p2.Translate(v.X, v.Y, v.Z);
                LineSegment segment = new LineSegment(p, p2);
                System.Collections.ArrayList AL = solid.Intersect(segment);
                if (AL.Count == 0)
                {
                    return false;
                }
                else
                {
                    // One crossing means the ray only leaves the solid, so the point is inside.
                    // Two crossings mean it enters and leaves, so the point is outside.
                    if ((AL.Count % 2) == 0)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
