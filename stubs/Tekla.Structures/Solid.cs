// Stand-in for the Tekla Structures API: a part's solid, kept as a convex prism (a box for a beam,
// the contour raised to its thickness for a plate) in the coordinates of the work plane it was made in.
using System;
using System.Collections;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Solid
{
	// One face of a convex solid: a point on it and its outward normal.
	public class Face
	{
		internal Point Origin;
		internal Vector Normal;

		internal double Side(Point p) { return (p.Minus(Origin)).Dot(Normal); }
	}
}

namespace Tekla.Structures.Model
{
	using Tekla.Structures.Solid;

	public class Solid
	{
		public enum SolidCreationTypeEnum { RAW, NORMAL, PLANECUTTED }

		const double Eps = 1e-7;
		readonly List<Face> fld_faces = new List<Face>();
		readonly List<LineSegment> fld_edges = new List<LineSegment>();

		// bottom and top: the two ends of the prism, corner i of one joined to corner i of the other.
		internal Solid(Point[] bottom, Point[] top)
		{
			int n = bottom.Length;
			if (n < 3) return;
			Point centre = new Point();
			for (int i = 0; i < n; i++) centre.Translate((bottom[i].X + top[i].X) / (2 * n), (bottom[i].Y + top[i].Y) / (2 * n), (bottom[i].Z + top[i].Z) / (2 * n));
			for (int i = 0; i < n; i++)
			{
				int j = (i + 1) % n;
				AddFace(bottom[i], (bottom[j].Minus(bottom[i])).Cross(top[i].Minus(bottom[i])), centre);
				fld_edges.Add(new LineSegment(bottom[i], bottom[j]));
				fld_edges.Add(new LineSegment(top[i], top[j]));
				fld_edges.Add(new LineSegment(bottom[i], top[i]));
			}
			AddFace(bottom[0], (bottom[1].Minus(bottom[0])).Cross(bottom[2].Minus(bottom[0])), centre);
			AddFace(top[0], (top[1].Minus(top[0])).Cross(top[2].Minus(top[0])), centre);
		}

		void AddFace(Point origin, Vector normal, Point inside)
		{
			normal.Normalize();
			Face face = new Face() { Origin = origin, Normal = normal };
			if (face.Side(inside) > 0)
			{
				normal.Normalize(-1);
			}
			fld_faces.Add(face);
		}

		internal IEnumerable<LineSegment> Edges { get { return fld_edges; } }

		// Where the segment p1-p2 crosses the surface: its entry and exit points that lie on it.
		public ArrayList Intersect(Point p1, Point p2)
		{
			ArrayList result = new ArrayList();
			double[] range;
			if (!Clip(p1, p2, out range)) return result;
			double len = (p2.Minus(p1)).GetLength();
			if (range[0] >= 0) result.Add(p1.Plus(p2.Minus(p1), range[0]));
			if (range[1] <= 1 && (range[1] - range[0]) * len > Eps) result.Add(p1.Plus(p2.Minus(p1), range[1]));
			return result;
		}

		public ArrayList Intersect(LineSegment segment) { return Intersect(segment.Point1, segment.Point2); }

		// The cut of the plane through the three points: one ArrayList of its corners, in order round it.
		public ArrayList Intersect(Point p0, Point p1, Point p2)
		{
			GeometricPlane plane = new GeometricPlane(p0, (p1.Minus(p0)).Cross(p2.Minus(p0)));
			plane.Normal.Normalize();
			List<Point> cut = new List<Point>();
			foreach (LineSegment edge in fld_edges)
			{
				double d1 = (edge.Point1.Minus(p0)).Dot(plane.Normal), d2 = (edge.Point2.Minus(p0)).Dot(plane.Normal);
				if (Math.Abs(d1) < Eps) AddUnique(cut, edge.Point1);
				if (Math.Abs(d2) < Eps) AddUnique(cut, edge.Point2);
				if (d1 * d2 < 0 && Math.Abs(d1) >= Eps && Math.Abs(d2) >= Eps)
				{
					AddUnique(cut, Intersection.LineSegmentToPlane(edge, plane));
				}
			}
			ArrayList result = new ArrayList();
			if (cut.Count == 0) return result;
			Point c = new Point();
			foreach (Point p in cut) c.Translate(p.X / cut.Count, p.Y / cut.Count, p.Z / cut.Count);
			Vector u = (cut[0].Minus(c)).GetLength() > Eps ? (cut[0].Minus(c)) : new Vector(1, 0, 0);
			Vector v = plane.Normal.Cross(u);
			cut.Sort((a, b) => Math.Atan2((a.Minus(c)).Dot(v), (a.Minus(c)).Dot(u)).CompareTo(Math.Atan2((b.Minus(c)).Dot(v), (b.Minus(c)).Dot(u))));
			// Only one polygon is ever added here, because this solid is a convex prism. The Tekla
			// Structures Solid can return several lists from this call, one for each separate
			// region the plane cuts.
			result.Add(new ArrayList(cut));
			return result;
		}

		internal bool Contains(Point p)
		{
			foreach (Face face in fld_faces)
			{
				if (face.Side(p) > Eps) return false;
			}
			return fld_faces.Count > 0;
		}

		// The part of the line p1 + t (p2 - p1) inside the solid, as a range of t.
		bool Clip(Point p1, Point p2, out double[] range)
		{
			range = new double[] { double.NegativeInfinity, double.PositiveInfinity };
			Vector d = p2.Minus(p1);
			if (fld_faces.Count == 0 || d.GetLength() == 0) return false;
			foreach (Face face in fld_faces)
			{
				double s = face.Side(p1), dn = d.Dot(face.Normal);
				if (Math.Abs(dn) < 1e-12 * d.GetLength())
				{
					if (s > Eps) return false;
					continue;
				}
				double t = -s / dn;
				if (dn < 0) range[0] = Math.Max(range[0], t);
				else range[1] = Math.Min(range[1], t);
			}
			double len = d.GetLength();
			return range[0] <= range[1] + Eps / len && range[1] >= -Eps / len && range[0] <= 1 + Eps / len;
		}

		static void AddUnique(List<Point> list, Point p)
		{
			foreach (Point q in list)
			{
				if (Distance.PointToPoint(p, q) < 1e-6) return;
			}
			list.Add(p);
		}
	}
}
