// Stand-in for the Tekla Structures API (Tekla.Structures.Geometry3d): the plain 3D math that the
// program calls, written from how it calls it.
using System;

namespace Tekla.Structures.Geometry3d
{
	public class Point
	{
		public double X, Y, Z;

		public Point() { }
		public Point(double x, double y, double z) { X = x; Y = y; Z = z; }
		public Point(Point point) { X = point.X; Y = point.Y; Z = point.Z; }

		public void Translate(double x, double y, double z) { X += x; Y += y; Z += z; }

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", X, Y, Z);
		}

		internal Vector Minus(Point b) { return new Vector(X - b.X, Y - b.Y, Z - b.Z); }
		internal Point Plus(Vector v, double t) { return new Point(X + v.X * t, Y + v.Y * t, Z + v.Z * t); }
	}

	public class Vector : Point
	{
		public Vector() { }
		public Vector(double x, double y, double z) : base(x, y, z) { }
		internal Vector(Point point) : base(point) { }

		internal double GetLength() { return Math.Sqrt(X * X + Y * Y + Z * Z); }

		internal double Dot(Vector v) { return X * v.X + Y * v.Y + Z * v.Z; }

		public Vector Cross(Vector v)
		{
			return new Vector(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
		}

		// Scales the vector to the length; a negative length reverses it. A zero vector stays zero.
		public double Normalize(double length)
		{
			double old = GetLength();
			if (old == 0) return 0;
			X *= length / old; Y *= length / old; Z *= length / old;
			return Math.Abs(length);
		}

		public double Normalize() { return Normalize(1.0); }

		internal Vector Unit() { Vector v = new Vector(this); v.Normalize(); return v; }
	}

	public class Line
	{
		public Point Origin;
		public Vector Direction;

		public Line(Point origin, Vector direction) { Origin = origin; Direction = direction; }
		public Line(Point p1, Point p2) { Origin = p1; Direction = p2.Minus(p1); }
	}

	public class LineSegment
	{
		public Point Point1, Point2;

		public LineSegment() { Point1 = new Point(); Point2 = new Point(); }
		public LineSegment(Point p1, Point p2) { Point1 = p1; Point2 = p2; }

		public double Length() { return Distance.PointToPoint(Point1, Point2); }
		public Vector GetDirectionVector() { return (Point2.Minus(Point1)).Unit(); }
	}

	public class GeometricPlane
	{
		public Point Origin;
		public Vector Normal;

		public GeometricPlane() { Origin = new Point(); Normal = new Vector(0, 0, 1); }
		public GeometricPlane(Point origin, Vector normal) { Origin = origin; Normal = normal; }
	}

	public class CoordinateSystem
	{
		public Point Origin;
		public Vector AxisX, AxisY;

		public CoordinateSystem() { Origin = new Point(); AxisX = new Vector(1, 0, 0); AxisY = new Vector(0, 1, 0); }
		public CoordinateSystem(Point origin, Vector axisX, Vector axisY) { Origin = origin; AxisX = axisX; AxisY = axisY; }
	}

	public class AABB
	{
		public Point MinPoint, MaxPoint;

		public AABB(Point min, Point max) { MinPoint = min; MaxPoint = max; }

		public bool Collide(AABB other)
		{
			return MinPoint.X <= other.MaxPoint.X && other.MinPoint.X <= MaxPoint.X
				&& MinPoint.Y <= other.MaxPoint.Y && other.MinPoint.Y <= MaxPoint.Y
				&& MinPoint.Z <= other.MaxPoint.Z && other.MinPoint.Z <= MaxPoint.Z;
		}
	}

	// p' = R p + T, R given by its rows.
	public class Matrix
	{
		internal readonly double[,] R = new double[3, 3];
		internal readonly double[] T = new double[3];

		public Point Transform(Point p)
		{
			double[] r = new double[3];
			for (int i = 0; i < 3; i++)
			{
				r[i] = R[i, 0] * p.X + R[i, 1] * p.Y + R[i, 2] * p.Z + T[i];
			}
			return new Point(r[0], r[1], r[2]);
		}
	}

	public static class MatrixFactory
	{
		// Rotation by the angle (radians, counter-clockwise) about the axis through the origin.
		public static Matrix Rotate(double angle, Vector axis)
		{
			Vector u = axis.Unit();
			double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
			Matrix m = new Matrix();
			m.R[0, 0] = c + u.X * u.X * t; m.R[0, 1] = u.X * u.Y * t - u.Z * s; m.R[0, 2] = u.X * u.Z * t + u.Y * s;
			m.R[1, 0] = u.Y * u.X * t + u.Z * s; m.R[1, 1] = c + u.Y * u.Y * t; m.R[1, 2] = u.Y * u.Z * t - u.X * s;
			m.R[2, 0] = u.Z * u.X * t - u.Y * s; m.R[2, 1] = u.Z * u.Y * t + u.X * s; m.R[2, 2] = c + u.Z * u.Z * t;
			return m;
		}

		// From model coordinates to the local coordinates of the system.
		public static Matrix ToCoordinateSystem(CoordinateSystem system)
		{
			Vector[] axes = Axes(system);
			Matrix m = new Matrix();
			for (int i = 0; i < 3; i++)
			{
				m.R[i, 0] = axes[i].X; m.R[i, 1] = axes[i].Y; m.R[i, 2] = axes[i].Z;
				m.T[i] = -axes[i].Dot(new Vector(system.Origin));
			}
			return m;
		}

		// From the local coordinates of the system to model coordinates.
		internal static Matrix FromCoordinateSystem(CoordinateSystem system)
		{
			Vector[] axes = Axes(system);
			Matrix m = new Matrix();
			for (int i = 0; i < 3; i++)
			{
				m.R[0, i] = axes[i].X; m.R[1, i] = axes[i].Y; m.R[2, i] = axes[i].Z;
			}
			m.T[0] = system.Origin.X; m.T[1] = system.Origin.Y; m.T[2] = system.Origin.Z;
			return m;
		}

		static Vector[] Axes(CoordinateSystem system)
		{
			Vector x = system.AxisX.Unit();
			Vector z = x.Cross(system.AxisY).Unit();
			return new Vector[] { x, z.Cross(x), z };
		}
	}

	public static class Distance
	{
		public static double PointToPoint(Point p1, Point p2) { return (p2.Minus(p1)).GetLength(); }

		public static double PointToLine(Point point, Line line)
		{
			return PointToPoint(point, Projection.PointToLine(point, line));
		}

		public static double PointToPlane(Point point, GeometricPlane plane)
		{
			return Math.Abs((point.Minus(plane.Origin)).Dot(plane.Normal.Unit()));
		}
	}

	public static class Projection
	{
		public static Point PointToLine(Point point, Line line)
		{
			Vector d = line.Direction.Unit();
			return line.Origin.Plus(d, (point.Minus(line.Origin)).Dot(d));
		}

		public static Point PointToPlane(Point point, GeometricPlane plane)
		{
			Vector n = plane.Normal.Unit();
			return point.Plus(n, -(point.Minus(plane.Origin)).Dot(n));
		}
	}

	public static class Parallel
	{
		// Same or opposite direction.
		public static bool VectorToVector(Vector v1, Vector v2)
		{
			double l = v1.GetLength() * v2.GetLength();
			return l > 0 && v1.Cross(v2).GetLength() / l < 1e-4;
		}
	}

	public static class Intersection
	{
		// The shortest segment between two lines, Point1 on the first; null when they are parallel.
		public static LineSegment LineToLine(Line line1, Line line2)
		{
			Vector d1 = line1.Direction, d2 = line2.Direction, w = line1.Origin.Minus(line2.Origin);
			double a = d1.Dot(d1), b = d1.Dot(d2), c = d2.Dot(d2), d = d1.Dot(w), e = d2.Dot(w);
			double den = a * c - b * b;
			if (Parallel.VectorToVector(d1, d2) || den == 0) return null;
			double s = (b * e - c * d) / den, t = (a * e - b * d) / den;
			return new LineSegment(line1.Origin.Plus(d1, s), line2.Origin.Plus(d2, t));
		}

		public static Point LineToPlane(Line line, GeometricPlane plane)
		{
			double den = line.Direction.Dot(plane.Normal);
			if (Math.Abs(den) < 1e-12 * line.Direction.GetLength() * plane.Normal.GetLength()) return null;
			return line.Origin.Plus(line.Direction, (plane.Origin.Minus(line.Origin)).Dot(plane.Normal) / den);
		}

		// Null when the segment does not reach the plane.
		public static Point LineSegmentToPlane(LineSegment segment, GeometricPlane plane)
		{
			double d1 = (segment.Point1.Minus(plane.Origin)).Dot(plane.Normal);
			double d2 = (segment.Point2.Minus(plane.Origin)).Dot(plane.Normal);
			if (d1 * d2 > 0 || d1 == d2) return null;
			return segment.Point1.Plus(segment.Point2.Minus(segment.Point1), d1 / (d1 - d2));
		}
	}
}
