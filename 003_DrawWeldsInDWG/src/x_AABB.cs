/*
 * Wraps an axis-aligned box together with a Z value and the weld it belongs to, so that boxes can
 * be tested for overlap and each hit traced back to its weld.
 */
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace DrawWeldsInDWG
{
    class x_AABB
    {
        public double Z;
        public AABB Box;
        public x_Weld Weld;
        /// <summary>
        /// The corners may come in any order, because each axis takes the smaller value for
        /// MinPoint and the larger for MaxPoint; corners (5,0,2) and (1,3,2) give min (1,0,2) and
        /// max (5,3,2).
        /// </summary>
        public x_AABB(Point corner1, Point corner2, double cZ, x_Weld w)
        {
            Point p1 = new Point();
            Point p2 = new Point();
            p1.X = corner1.X <= corner2.X ? corner1.X : corner2.X;
            p1.Y = corner1.Y <= corner2.Y ? corner1.Y : corner2.Y;
            p1.Z = corner1.Z <= corner2.Z ? corner1.Z : corner2.Z;

            p2.X = corner1.X >= corner2.X ? corner1.X : corner2.X;
            p2.Y = corner1.Y >= corner2.Y ? corner1.Y : corner2.Y;
            p2.Z = corner1.Z >= corner2.Z ? corner1.Z : corner2.Z;
            Box = new AABB(p1, p2);

            Z = cZ;
            Weld = w;
        }
        public bool IsCollide(x_AABB aabb)
        {
            return this.Box.Collide(aabb.Box);
        }
        public void Copy(x_AABB aabb)
        {
            this.Z = aabb.Z;
            this.Box.MaxPoint = aabb.Box.MaxPoint;
            this.Box.MinPoint = aabb.Box.MinPoint;
            this.Weld = aabb.Weld;
        }

    }
}
