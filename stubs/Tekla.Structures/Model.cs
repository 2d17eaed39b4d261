// Stand-in for the Tekla Structures API (Tekla.Structures, .Model, .Model.UI): the open model is the
// one described in the model file (see ModelFile.cs); geometry answers in the current work plane.
using System;
using System.Collections;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures
{
	public class Identifier
	{
		public int ID;

		public Identifier() { }
		public Identifier(int id) { ID = id; }
	}

	public static class TeklaStructuresSettings
	{
		// An advanced option is read from the environment variable of its name.
		public static bool GetAdvancedOption(string name, ref string value)
		{
			string s = Environment.GetEnvironmentVariable(name);
			if (s == null) return false;
			value = s;
			return true;
		}
	}
}

namespace Tekla.Structures.Model.UI
{
	public class Color
	{
		internal double Red, Green, Blue;

		public Color(double red, double green, double blue) { Red = red; Green = green; Blue = blue; }
	}

	// Temporary graphics of the model view: there is no model view here, so nothing is shown.
	public class GraphicsDrawer
	{
		public bool DrawText(Point point, string text, Color color) { return true; }
	}
}

namespace Tekla.Structures.Model
{
	public class Model
	{
		internal readonly ModelFile File;

		public Model() { File = ModelFile.Open(); }

		public ModelObject SelectModelObject(Identifier id)
		{
			ModelObject obj;
			return File.Objects.TryGetValue(id.ID, out obj) ? obj : null;
		}

		public WorkPlaneHandler GetWorkPlaneHandler() { return new WorkPlaneHandler(); }
	}

	public class TransformationPlane
	{
		public Matrix TransformationMatrixToGlobal { get; private set; }
		public Matrix TransformationMatrixToLocal { get; private set; }

		public TransformationPlane() : this(new CoordinateSystem()) { }
		public TransformationPlane(CoordinateSystem system)
		{
			TransformationMatrixToLocal = MatrixFactory.ToCoordinateSystem(system);
			TransformationMatrixToGlobal = MatrixFactory.FromCoordinateSystem(system);
		}
	}

	public class WorkPlaneHandler
	{
		internal static TransformationPlane Current = new TransformationPlane();

		public TransformationPlane GetCurrentTransformationPlane() { return Current; }
		public bool SetCurrentTransformationPlane(TransformationPlane plane) { Current = plane; return true; }

		internal static Point Local(Point p) { return Current.TransformationMatrixToLocal.Transform(p); }
		internal static Vector Local(Vector v)
		{
			Point o = Local(new Point()), p = Local(new Point(v.X, v.Y, v.Z));
			return new Vector(p.X - o.X, p.Y - o.Y, p.Z - o.Z);
		}
	}

	public class ModelObjectEnumerator : IEnumerator
	{
		readonly IList fld_list;
		int fld_index = -1;

		internal ModelObjectEnumerator(IList list) { fld_list = list; }

		public object Current { get { return fld_list[fld_index]; } }
		public bool MoveNext() { return ++fld_index < fld_list.Count; }
		public void Reset() { fld_index = -1; }
		public int GetSize() { return fld_list.Count; }
	}

	public abstract class ModelObject
	{
		public Identifier Identifier = new Identifier();
		internal ModelFile File;

		public virtual CoordinateSystem GetCoordinateSystem() { return new CoordinateSystem(); }

		// Adds the object to the open model (in memory; the model file keeps what it had).
		public bool Insert()
		{
			File = ModelFile.Open();
			Identifier.ID = File.Objects.Count + 100000;
			File.Objects[Identifier.ID] = this;
			return true;
		}

		internal static CoordinateSystem Local(Point origin, Vector axisX, Vector axisY)
		{
			return new CoordinateSystem(WorkPlaneHandler.Local(origin), WorkPlaneHandler.Local(axisX), WorkPlaneHandler.Local(axisY));
		}
	}

	public class Profile { public string ProfileString = ""; }

	public class Position
	{
		public enum DepthEnum { MIDDLE }
		public enum PlaneEnum { MIDDLE }
		public enum RotationEnum { TOP }

		public DepthEnum Depth;
		public PlaneEnum Plane;
		public RotationEnum Rotation;
		public double DepthOffset;
	}

	public abstract class Part : ModelObject
	{
		public Profile Profile = new Profile();
		public Position Position = new Position();
		public string Name = "";
		public string Class = "";
		internal readonly Dictionary<string, string> Properties = new Dictionary<string, string>();

		/// <summary>
		/// Only values given as Name=value on the part's line in the model file are found, and
		/// nothing is computed from the part, unlike Tekla, which derives report properties such as
		/// weights and lengths.
		/// </summary>
		public bool GetReportProperty(string name, ref string value)
		{
			string s;
			if (!Properties.TryGetValue(name, out s)) return false;
			value = s;
			return true;
		}

		public bool GetReportProperty(string name, ref double value)
		{
			string s;
			if (!Properties.TryGetValue(name, out s)) return false;
			value = double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
			return true;
		}

		public Assembly GetAssembly()
		{
			foreach (ModelObject obj in File.Objects.Values)
			{
				Assembly a = obj as Assembly;
				if (a != null && (a.GetMainPart() == this || a.GetSecondaries().Contains(this))) return a;
			}
			// Null when no assembly names the part as main or secondary, unlike Tekla, where every
			// part belongs to an assembly.
			return null;
		}

		public ModelObjectEnumerator GetWelds()
		{
			List<BaseWeld> welds = new List<BaseWeld>();
			foreach (ModelObject obj in File.Objects.Values)
			{
				BaseWeld w = obj as BaseWeld;
				if (w != null && (w.MainObject == this || w.SecondaryObject == this)) welds.Add(w);
			}
			return new ModelObjectEnumerator(welds);
		}

		public Solid GetSolid() { return GetSolid(Solid.SolidCreationTypeEnum.NORMAL); }

		public Solid GetSolid(Solid.SolidCreationTypeEnum type)
		{
			// The creation type is ignored, so every type gives the same prism, unlike Tekla,
			// where for example RAW leaves out cuts and fittings.
			return SolidIn(WorkPlaneHandler.Current.TransformationMatrixToLocal);
		}

		internal Solid SolidIn(Matrix toLocal)
		{
			Point[][] ends = Ends();
			Point[] bottom = new Point[ends[0].Length], top = new Point[ends[1].Length];
			for (int i = 0; i < bottom.Length; i++)
			{
				bottom[i] = toLocal.Transform(ends[0][i]);
				top[i] = toLocal.Transform(ends[1][i]);
			}
			return new Solid(bottom, top);
		}

		// The two ends of the part's prism in model coordinates.
		internal virtual Point[][] Ends() { return new Point[][] { new Point[0], new Point[0] }; }
	}

	public class Beam : Part
	{
		internal Point StartPoint, EndPoint;
		internal double Height, Width;

		public Beam(Point startPoint, Point endPoint) { StartPoint = startPoint; EndPoint = endPoint; }

		// The height stands across the beam, towards global Z (global X for an upright beam).
		Vector[] Axes()
		{
			Vector x = new Vector(EndPoint.X - StartPoint.X, EndPoint.Y - StartPoint.Y, EndPoint.Z - StartPoint.Z);
			x.Normalize();
			Vector up = Parallel.VectorToVector(x, new Vector(0, 0, 1)) ? new Vector(1, 0, 0) : new Vector(0, 0, 1);
			Vector z = x.Cross(up);
			z.Normalize();
			Vector y = z.Cross(x);
			return new Vector[] { x, y, z };
		}

		public override CoordinateSystem GetCoordinateSystem()
		{
			Vector[] axes = Axes();
			return Local(StartPoint, axes[0], axes[1]);
		}

		/// <summary>
		/// The prism comes from the Height and Width read from the model file; Profile and Position
		/// are not used, unlike Tekla, where the profile gives the cross-section and the position
		/// shifts and turns it.
		/// </summary>
		internal override Point[][] Ends()
		{
			Vector[] axes = Axes();
			double[,] corners = { { 1, 1 }, { -1, 1 }, { -1, -1 }, { 1, -1 } };
			Point[][] ends = { new Point[4], new Point[4] };
			for (int i = 0; i < 4; i++)
			{
				Vector offset = new Vector(
					axes[1].X * corners[i, 0] * Height / 2 + axes[2].X * corners[i, 1] * Width / 2,
					axes[1].Y * corners[i, 0] * Height / 2 + axes[2].Y * corners[i, 1] * Width / 2,
					axes[1].Z * corners[i, 0] * Height / 2 + axes[2].Z * corners[i, 1] * Width / 2);
				ends[0][i] = new Point(StartPoint.X + offset.X, StartPoint.Y + offset.Y, StartPoint.Z + offset.Z);
				ends[1][i] = new Point(EndPoint.X + offset.X, EndPoint.Y + offset.Y, EndPoint.Z + offset.Z);
			}
			return ends;
		}
	}

	/// <summary>
	/// Inherits the empty Ends, so its solid is built from no points, unlike a Tekla polybeam,
	/// which has the solid of its profile along its path.
	/// </summary>
	public class PolyBeam : Part { }

	public class Chamfer
	{
		public enum ChamferTypeEnum { CHAMFER_NONE }

		public ChamferTypeEnum Type;
		public double X, Y, DZ1, DZ2;
	}

	public class ContourPoint : Point
	{
		public Chamfer Chamfer;

		public ContourPoint(Point point, Chamfer chamfer) : base(point) { Chamfer = chamfer; }
	}

	public class Contour
	{
		public ArrayList ContourPoints = new ArrayList();

		public void AddContourPoint(ContourPoint point) { ContourPoints.Add(point); }
	}

	// A plate: its contour lies in the middle of its thickness.
	public class ContourPlate : Part
	{
		public Contour Contour = new Contour();
		internal double Thickness;

		/// <summary>
		/// Always empty: plates have no boolean parts here, unlike Tekla, which lists the cuts and
		/// fittings on the part.
		/// </summary>
		public ModelObjectEnumerator GetBooleans() { return new ModelObjectEnumerator(new ArrayList()); }

		// Origin at the first contour point, AxisX along the first side, AxisY into the plate.
		Vector[] Axes()
		{
			Point p0 = (Point)Contour.ContourPoints[0], p1 = (Point)Contour.ContourPoints[1], p2 = (Point)Contour.ContourPoints[2];
			Vector x = new Vector(p1.X - p0.X, p1.Y - p0.Y, p1.Z - p0.Z);
			Vector z = x.Cross(new Vector(p2.X - p0.X, p2.Y - p0.Y, p2.Z - p0.Z));
			x.Normalize();
			z.Normalize();
			return new Vector[] { x, z.Cross(x), z };
		}

		public override CoordinateSystem GetCoordinateSystem()
		{
			Vector[] axes = Axes();
			return Local((Point)Contour.ContourPoints[0], axes[0], axes[1]);
		}

		internal override Point[][] Ends()
		{
			Vector z = Axes()[2];
			int n = Contour.ContourPoints.Count;
			Point[][] ends = { new Point[n], new Point[n] };
			for (int i = 0; i < n; i++)
			{
				Point p = (Point)Contour.ContourPoints[i];
				ends[0][i] = new Point(p.X - z.X * Thickness / 2, p.Y - z.Y * Thickness / 2, p.Z - z.Z * Thickness / 2);
				ends[1][i] = new Point(p.X + z.X * Thickness / 2, p.Y + z.Y * Thickness / 2, p.Z + z.Z * Thickness / 2);
			}
			return ends;
		}
	}

	public class Assembly : ModelObject
	{
		internal Part MainPart;
		internal ArrayList Secondaries = new ArrayList();

		public ModelObject GetMainPart() { return MainPart; }
		public ArrayList GetSecondaries() { return new ArrayList(Secondaries); }
	}

	public abstract class BaseWeld : ModelObject
	{
		public enum WeldTypeEnum
		{
			WELD_TYPE_NONE,
			WELD_TYPE_FILLET,
			WELD_TYPE_BEVEL_GROOVE_SINGLE_V_BUTT,
			WELD_TYPE_BEVEL_GROOVE_SINGLE_BEVEL_BUTT,
			WELD_TYPE_SQUARE_GROOVE_SQUARE_BUTT,
			WELD_TYPE_SINGLE_V_BUTT_WITH_BROAD_ROOT_FACE,
			WELD_TYPE_SINGLE_BEVEL_BUTT_WITH_BROAD_ROOT_FACE,
			WELD_TYPE_U_GROOVE_SINGLE_U_BUTT,
			WELD_TYPE_J_GROOVE_J_BUTT,
			WELD_TYPE_FLARE_V_GROOVE,
			WELD_TYPE_FLARE_BEVEL_GROOVE
		}

		public ModelObject MainObject, SecondaryObject;
		public bool ShopWeld { get; set; } = true;
		public double SizeAbove { get; set; }
		public double SizeBelow { get; set; }
		public WeldTypeEnum TypeAbove { get; set; }
		public WeldTypeEnum TypeBelow { get; set; }
		public string PrefixAboveLine { get; set; } = "";
		public string PrefixBelowLine { get; set; } = "";
		public double LengthAbove { get; set; }
		public double LengthBelow { get; set; }
		public string ReferenceText { get; set; } = "";
	}

	public class Weld : BaseWeld
	{
		internal Point StartPoint, EndPoint;

		// Origin at the middle of the weld, AxisX from start to end as long as the weld,
		// AxisY across it, towards the middle of the secondary part.
		public override CoordinateSystem GetCoordinateSystem()
		{
			Point mid = new Point((StartPoint.X + EndPoint.X) / 2, (StartPoint.Y + EndPoint.Y) / 2, (StartPoint.Z + EndPoint.Z) / 2);
			Vector x = new Vector(EndPoint.X - StartPoint.X, EndPoint.Y - StartPoint.Y, EndPoint.Z - StartPoint.Z);
			Vector y = new Vector(0, 0, 1);
			Part part = SecondaryObject as Part;
			if (part != null)
			{
				Point[][] ends = part.Ends();
				Point c = new Point();
				foreach (Point[] end in ends)
				{
					foreach (Point p in end) c.Translate(p.X / (2 * end.Length), p.Y / (2 * end.Length), p.Z / (2 * end.Length));
				}
				y = new Vector(c.X - mid.X, c.Y - mid.Y, c.Z - mid.Z);
			}
			Vector unit = new Vector(x);
			unit.Normalize();
			y = new Vector(y.X - unit.X * y.Dot(unit), y.Y - unit.Y * y.Dot(unit), y.Z - unit.Z * y.Dot(unit));
			if (y.GetLength() < 1e-6) y = unit.Cross(new Vector(1, 0, 0)).GetLength() > 1e-6 ? unit.Cross(new Vector(1, 0, 0)) : unit.Cross(new Vector(0, 1, 0));
			y.Normalize();
			return Local(mid, x, y);
		}
	}

	public class Polygon
	{
		public ArrayList Points = new ArrayList();
	}

	public class PolygonWeld : BaseWeld
	{
		internal readonly List<Point> ModelPoints = new List<Point>();

		// The weld's points in the current work plane.
		public Polygon Polygon
		{
			get
			{
				Polygon polygon = new Polygon();
				foreach (Point p in ModelPoints) polygon.Points.Add(WorkPlaneHandler.Local(p));
				return polygon;
			}
		}
	}
}
