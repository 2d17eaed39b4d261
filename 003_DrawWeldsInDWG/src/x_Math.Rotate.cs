using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace DrawWeldsInDWG
{
    static partial class x_Math
    {
        public static class Rotate
        {
            /// <summary>
            /// Only the direction turns; the origin stays, so the line pivots about its own origin.
            /// </summary>
            public static void Line(ref Line line, double angle, Tekla.Structures.Geometry3d.Vector rotateAxis)
            {
                ///поворачивает прямую line на угол angle вокруг оси  rotateAxis
                //используйте angle в радианах, если по часовой стрелке, то укажите минус
                Matrix matr = MatrixFactory.Rotate(angle, rotateAxis);
                Point p = new Point(line.Direction.X, line.Direction.Y, line.Direction.Z);
                p = matr.Transform(p);
                line.Direction = x_New.Vector(p);
            }

            public static Line LineNew(Line line, double angle, Tekla.Structures.Geometry3d.Vector rotateAxis)
            {
                ///поворачивает прямую line на угол angle вокруг оси  rotateAxis
                //используйте angle в радианах, если по часовой стрелке, то укажите минус
                Matrix matr = MatrixFactory.Rotate(angle, rotateAxis);
                Point p = new Point(line.Direction.X, line.Direction.Y, line.Direction.Z);
                p = matr.Transform(p);
                return x_New.Line(line.Origin, x_New.Vector(p));
            }

            /// <summary>
            /// The direction is transformed like a point, so matrix must hold no translation or it
            /// leaks into the direction. Transform.VectorNew handles matrices with translation.
            /// </summary>
            public static Line LineNew(Line line, Matrix matrix)
            {
                ///поворачивает прямую line в соответствии с матрицей matrix
                Point p0 = new Point(line.Origin.X, line.Origin.Y, line.Origin.Z);
                Point p1 = new Point(line.Direction.X, line.Direction.Y, line.Direction.Z);

                p0 = matrix.Transform(p0);
                p1 = matrix.Transform(p1);

                return new Line(p0, new Tekla.Structures.Geometry3d.Vector(p1.X, p1.Y, p1.Z));
            }

            public static Tekla.Structures.Geometry3d.Vector VectorNew(Tekla.Structures.Geometry3d.Vector vector, double angle, Tekla.Structures.Geometry3d.Vector rotateAxis)
            {
                ///поворачивает вектор vector на угол angle вокруг оси  rotateAxis
                //используйте angle в радианах, если по часовой стрелке, то укажите минус
                Matrix matr = MatrixFactory.Rotate(angle, rotateAxis);
                return VectorNew(vector, matr);
            }

            /// <summary>
            /// Same rule: the vector is transformed as a point, so only a rotation-only matrix
            /// gives a pure direction.
            /// </summary>
            public static Tekla.Structures.Geometry3d.Vector VectorNew(Tekla.Structures.Geometry3d.Vector vector, Matrix matrix)
            {
                ///поворачивает вектор vector в соответствии с матрицей matrix

                Point p = new Point(vector.X, vector.Y, vector.Z);
                p = matrix.Transform(p);
                return new Tekla.Structures.Geometry3d.Vector(p.X, p.Y, p.Z);
            }

            /// <summary>
            /// Only the normal turns; the origin stays fixed.
            /// </summary>
            public static void Plane(GeometricPlane plane, double angle, Tekla.Structures.Geometry3d.Vector rotateAxis)
            {
                ///поворачивает плоскость plane на угол angle вокруг оси  rotateAxis
                //используйте angle в радианах, если по часовой стрелке, то укажите минус
                Matrix matr = MatrixFactory.Rotate(angle, rotateAxis);
                Point p = new Point(plane.Normal.X, plane.Normal.Y, plane.Normal.Z);
                p = matr.Transform(p);
                plane.Normal = new Tekla.Structures.Geometry3d.Vector(p.X, p.Y, p.Z);
            }

            /// <summary>
            /// Origin gets the full transform; the normal is transformed as a point too, so matrix
            /// must not translate.
            /// </summary>
            public static GeometricPlane PlaneNew(GeometricPlane plane, Matrix matrix)
            {
                Point p0 = new Point(plane.Origin.X, plane.Origin.Y, plane.Origin.Z);
                Point p1 = new Point(plane.Normal.X, plane.Normal.Y, plane.Normal.Z);

                p0 = matrix.Transform(p0);
                p1 = matrix.Transform(p1);

                return new GeometricPlane(p0, new Tekla.Structures.Geometry3d.Vector(p1.X, p1.Y, p1.Z));
            }
        }
    }
}
