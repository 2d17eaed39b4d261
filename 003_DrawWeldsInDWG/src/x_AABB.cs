using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace DrawWeldsInDWG
{
    class x_AABB
    {
        public double Z;
        public AABB Box;
        public x_Weld Weld;
        public x_AABB(Point min, Point max, double cZ, x_Weld w)
        {
            Point p1 = new Point();
            Point p2 = new Point();
            p1.X = min.X <= max.X ? min.X : max.X;
            p1.Y = min.Y <= max.Y ? min.Y : max.Y;
            p1.Z = min.Z <= max.Z ? min.Z : max.Z;

            p2.X = min.X >= max.X ? min.X : max.X;
            p2.Y = min.Y >= max.Y ? min.Y : max.Y;
            p2.Z = min.Z >= max.Z ? min.Z : max.Z;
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
