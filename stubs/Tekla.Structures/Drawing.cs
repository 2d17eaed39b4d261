// Stand-in for the Tekla Structures API (Tekla.Structures.Drawing): the active drawing is the one
// described in the model file (see ModelFile.cs); Drawing.CommitChanges writes its objects back there.
using System;
using System.Collections;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Drawing
{
	public enum DrawingColors { Red, Red1, Green, Green1, Blue, Blue1, Yellow_0, White, Magenta, Magenta1, Cyan, Cyan1, DarkRed, DarkRed1 }
	public enum DrawingHatchColors { Red, Red1, Green, Green1, Blue, Blue1, Yellow_0, White, Magenta, Magenta1, Cyan, Cyan1, DarkRed, DarkRed1 }
	public enum LineTypes { SolidLine }
	public enum FrameTypes { None }
	public enum ArrowheadPositions { None }
	public enum TextAlignment { Center }

	public class DrawingHandler
	{
		readonly ModelFile fld_file = ModelFile.Open();

		public Drawing GetActiveDrawing() { return fld_file.Drawing; }
		public DrawingObjectSelector GetDrawingObjectSelector() { return new DrawingObjectSelector(fld_file.Drawing); }
	}

	public class DrawingObjectSelector
	{
		readonly Drawing fld_drawing;

		internal DrawingObjectSelector(Drawing drawing) { fld_drawing = drawing; }

		// The views marked selected in the model file.
		public DrawingObjectEnumerator GetSelected()
		{
			List<DrawingObject> list = new List<DrawingObject>();
			if (fld_drawing != null)
			{
				foreach (View view in fld_drawing.Views)
				{
					if (view.Selected) list.Add(view);
				}
			}
			return new DrawingObjectEnumerator(list);
		}
	}

	public class DrawingObjectEnumerator : IEnumerator
	{
		readonly List<DrawingObject> fld_list;
		int fld_index = -1;

		internal DrawingObjectEnumerator(IEnumerable<DrawingObject> list) { fld_list = new List<DrawingObject>(list); }

		public DrawingObject Current { get { return fld_list[fld_index]; } }
		object IEnumerator.Current { get { return Current; } }
		public bool MoveNext() { return ++fld_index < fld_list.Count; }
		public void Reset() { fld_index = -1; }
		public int GetSize() { return fld_list.Count; }
	}

	// A drawing of another kind than those below.
	public class Drawing
	{
		internal ModelFile File;
		internal readonly List<View> Views = new List<View>();

		/// <summary>
		/// Every call makes a new sheet whose object list starts empty, so nothing placed on one
		/// sheet object is found through another, unlike Tekla, where GetSheet gives the drawing's
		/// single sheet with the objects on it.
		/// </summary>
		public ContainerView GetSheet() { return new ContainerView(this); }

		// Writes the drawing objects of the views back into the model file.
		public bool CommitChanges()
		{
			File.Save();
			return true;
		}
	}

	public class AssemblyDrawing : Drawing
	{
		public Identifier AssemblyIdentifier = new Identifier();
	}

	public class GADrawing : Drawing { }

	public abstract class DrawingObject
	{
		internal ViewBase View;

		// Adds a copy of the object as it is now to its view.
		public bool Insert()
		{
			View.Objects.Add(ModelFile.Copy(this));
			return true;
		}

		/// <summary>
		/// Removes only this exact instance; since Insert stores a copy, Delete on the instance
		/// that was inserted finds nothing and returns false, unlike Tekla, where an inserted
		/// object can be deleted through the same instance.
		/// </summary>
		public bool Delete() { return View.Objects.Remove(this); }
	}

	public class ViewBase : DrawingObject
	{
		internal readonly List<DrawingObject> Objects = new List<DrawingObject>();

		// A copy of the list: the objects can be deleted while it is enumerated.
		public DrawingObjectEnumerator GetObjects() { return new DrawingObjectEnumerator(Objects); }

		public virtual DrawingObjectEnumerator GetAllObjects(Type type)
		{
			return new DrawingObjectEnumerator(Objects.FindAll(type.IsInstanceOfType));
		}
	}

	public class ContainerView : ViewBase
	{
		readonly Drawing fld_drawing;

		internal ContainerView(Drawing drawing) { fld_drawing = drawing; }

		public DrawingObjectEnumerator GetViews() { return new DrawingObjectEnumerator(fld_drawing.Views); }
	}

	public class View : ViewBase
	{
		public class ViewAttributes { public double Scale = 1; }

		public CoordinateSystem DisplayCoordinateSystem = new CoordinateSystem();
		public CoordinateSystem ViewCoordinateSystem = new CoordinateSystem();
		public AABB RestrictionBox;
		public ViewAttributes Attributes = new ViewAttributes();
		internal string Name;
		internal bool Selected;
		internal ModelFile File;

		// Drawing parts are given for the model parts whose solids reach into the restriction box.
		public override DrawingObjectEnumerator GetAllObjects(Type type)
		{
			if (type != typeof(Part)) return base.GetAllObjects(type);
			List<DrawingObject> parts = new List<DrawingObject>();
			Matrix toView = MatrixFactory.ToCoordinateSystem(DisplayCoordinateSystem);
			foreach (Model.ModelObject obj in File.Objects.Values)
			{
				Model.Part part = obj as Model.Part;
				if (part != null && Reaches(part.SolidIn(toView)))
				{
					parts.Add(new Part() { View = this, ModelIdentifier = part.Identifier });
				}
			}
			return new DrawingObjectEnumerator(parts);
		}

		bool Reaches(Model.Solid solid)
		{
			Point min = RestrictionBox.MinPoint, max = RestrictionBox.MaxPoint;
			foreach (LineSegment edge in solid.Edges)
			{
				if (ClipToBox(edge.Point1, edge.Point2)) return true;
			}
			Point[] c = new Point[8];
			for (int i = 0; i < 8; i++)
			{
				c[i] = new Point((i & 1) == 0 ? min.X : max.X, (i & 2) == 0 ? min.Y : max.Y, (i & 4) == 0 ? min.Z : max.Z);
			}
			for (int i = 0; i < 8; i++)
			{
				for (int bit = 1; bit < 8; bit <<= 1)
				{
					if ((i & bit) == 0 && solid.Intersect(c[i], c[i | bit]).Count > 0) return true;
				}
			}
			return solid.Contains(c[0]);
		}

		bool ClipToBox(Point p1, Point p2)
		{
			double t0 = 0, t1 = 1;
			double[] a = { p1.X, p1.Y, p1.Z }, d = { p2.X - p1.X, p2.Y - p1.Y, p2.Z - p1.Z };
			double[] lo = { RestrictionBox.MinPoint.X, RestrictionBox.MinPoint.Y, RestrictionBox.MinPoint.Z };
			double[] hi = { RestrictionBox.MaxPoint.X, RestrictionBox.MaxPoint.Y, RestrictionBox.MaxPoint.Z };
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0)
				{
					if (a[i] < lo[i] || a[i] > hi[i]) return false;
					continue;
				}
				double ta = (lo[i] - a[i]) / d[i], tb = (hi[i] - a[i]) / d[i];
				t0 = Math.Max(t0, Math.Min(ta, tb));
				t1 = Math.Min(t1, Math.Max(ta, tb));
			}
			return t0 <= t1;
		}
	}

	public class Part : DrawingObject
	{
		public Identifier ModelIdentifier = new Identifier();
	}

	public class PointList : List<Point> { }

	public class LineTypeAttributes
	{
		public DrawingColors Color = DrawingColors.Green;
		public LineTypes Type;
	}

	public class ArrowheadAttributes
	{
		public double Width, Height;
		public ArrowheadPositions ArrowPosition;
	}

	public class HatchAttributes
	{
		public string Name = "";
		public double OffsetX, OffsetY;
		public DrawingHatchColors Color = DrawingHatchColors.Green;
	}

	public class Line : DrawingObject
	{
		public class LineAttributes
		{
			public LineTypeAttributes Line = new LineTypeAttributes();
			public ArrowheadAttributes Arrowhead = new ArrowheadAttributes();
		}

		public Point StartPoint, EndPoint;
		public LineAttributes Attributes = new LineAttributes();

		public Line(ViewBase view, Point startPoint, Point endPoint)
		{
			View = view; StartPoint = startPoint; EndPoint = endPoint;
		}
	}

	// The attributes of a polygon or a circle.
	public class ClosedGraphicAttributes
	{
		public LineTypeAttributes Line = new LineTypeAttributes();
		public HatchAttributes Hatch = new HatchAttributes();
	}

	public class Polygon : DrawingObject
	{
		internal PointList Points;
		public double Bulge;
		public ClosedGraphicAttributes Attributes = new ClosedGraphicAttributes();

		public Polygon(ViewBase view, PointList points) { View = view; Points = points; }
	}

	public class Circle : DrawingObject
	{
		internal Point CenterPoint;
		internal double Radius;
		public ClosedGraphicAttributes Attributes = new ClosedGraphicAttributes();

		public Circle(ViewBase view, Point centerPoint, double radius) { View = view; CenterPoint = centerPoint; Radius = radius; }
	}

	public class Text : DrawingObject
	{
		public class FrameAttributes { public FrameTypes Type; }

		// The font height is a fixed default: attribute files are not read here.
		public class FontAttributes { public double Height = 2.5; }

		public class TextAttributes
		{
			internal string File = "standard";
			public ArrowheadAttributes ArrowHead = new ArrowheadAttributes();
			public FrameAttributes Frame = new FrameAttributes();
			public TextAlignment Alignment;
			public FontAttributes Font = new FontAttributes();
			public double Angle;

			// Keeps the name of the attribute file.
			public bool LoadAttributes(string file)
			{
				// Only the name is kept: Font, Frame, Angle and the other values stay as they
				// were, unlike Tekla, where loading the file sets them from it.
				File = file;
				return true;
			}
		}

		public Point InsertionPoint;
		internal string TextString;
		public TextAttributes Attributes = new TextAttributes();

		public Text(ViewBase view, Point insertionPoint, string textString)
		{
			View = view; InsertionPoint = insertionPoint; TextString = textString;
		}
	}
}
