using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tekla.Structures;
using Tekla.Structures.Drawing;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Xunit;

namespace DrawWeldsInDWG.Tests
{
	public class x_DrawerTests
	{
		/// <summary>
		/// A top-view line that Create did not draw; DeleteWelds must leave it, and its arrowhead
		/// width of 1 is how the delete test finds it again.
		/// </summary>
		const string ForeignLine = "line \"top\" StartPoint=0,0,0 EndPoint=10,0,0 Attributes.Arrowhead.Width=1 Attributes.Arrowhead.Height=2\n";

		/// <summary>
		/// Appends the change to the sample model, makes that the current model and returns its
		/// path.
		/// </summary>
		static string Sample(string change = "")
		{
			return x_TestModel.Use(File.ReadAllText(x_TestModel.Sample) + change);
		}

		// The sample with another kind of drawing.
		static string SampleDrawing(string drawing)
		{
			// If the sample has no "drawing assembly 10" line, the text comes back unchanged and
			// the test runs on an assembly drawing.
			return x_TestModel.Use(File.ReadAllText(x_TestModel.Sample).Replace("drawing assembly 10", drawing));
		}

		static void SelectTopView(string path)
		{
			// Relies on the sample's top-view line ending in "450,350,300 10"; if it doesn't, no
			// view gets selected.
			File.WriteAllText(path, File.ReadAllText(path).Replace("450,350,300 10", "450,350,300 10 selected"));
		}

		// The Y of the straight ticks that start at X.
		static List<double> TickY(string path, string view, double x)
		{
			// Splitting "line \"top\" StartPoint=205,100,0 EndPoint=235,100,0" on space, '=' and
			// ',' puts start X at [3], start Y at [4] and end Y at [8], so equal Y keeps only
			// horizontal ticks. X is matched as text, so 205 matches "205" but not "205.0".
			return x_TestModel.Objects(path, "line", view).Select(l => l.Split(' ', '=', ','))
				.Where(t => t[3] == x.ToString() && t[4] == t[8]).Select(t => double.Parse(t[4])).ToList();
		}

		static x_View TopView()
		{
			// The drawing holds only the top view, so the first view in the enumerator is that
			// one.
			x_TestModel.Use(x_TestModel.Plates + "drawing assembly 10\n" + x_TestModel.TopView);
			DrawingObjectEnumerator views = new DrawingHandler().GetActiveDrawing().GetSheet().GetViews();
			views.MoveNext();
			return new x_View((View)views.Current);
		}

		/// <summary>
		/// A straight T-joint weld at height z, facing +Y, with mark "6" and its middle point
		/// halfway between the ends.
		/// </summary>
		static x_Weld Weld(double x1, double y1, double x2, double y2, double z)
		{
			x_Weld weld = new x_Weld(x_TestModel.Settings());
			weld.PartPos = x_Weld.RelativePosition.T_conn;
			weld.StartPoint = new Point(x1, y1, z);
			weld.EndPoint = new Point(x2, y2, z);
			weld.MiddlePoint = new Point((x1 + x2) / 2, (y1 + y2) / 2, z);
			weld.DirOut = new Vector(0, 1, 0);
			weld.Dir1 = new Vector(0, 1, 0);
			weld.Dir2 = new Vector(0, 0, 1);
			weld.Mark = "6";
			return weld;
		}

		[Fact]
		public void Create_AssemblyDrawing_DrawsWeldsIntoEveryView()
		{
			string path = Sample();

			// An empty result means success; unsupported drawings return a message instead.
			Assert.Equal("", x_TestModel.Run(x_TestModel.Settings()));

			Assert.Equal(2, x_TestModel.Objects(path, "polygon", "front").Count);
			Assert.Equal(48, x_TestModel.Objects(path, "line", "top").Count);
			// Splitting a text line on '"' leaves the view name at [1] and the TextString value at
			// [3].
			Assert.Equal(new[] { "6", "6", "8" }, x_TestModel.Objects(path, "text", "top").Select(l => l.Split('"')[3]).OrderBy(s => s));
		}

		[Fact]
		public void Create_DrawsOnlyIntoTheSelectedViews()
		{
			string path = Sample();
			SelectTopView(path);

			x_TestModel.Run(x_TestModel.Settings());

			Assert.Empty(x_TestModel.Objects(path, "polygon", "front"));
			Assert.NotEmpty(x_TestModel.Objects(path, "line", "top"));
		}

		[Fact]
		public void Create_GADrawing_DrawsTheAssembliesOfTheSelectedViews()
		{
			string path = SampleDrawing("drawing ga");
			// With no view selected, a GA drawing is refused with a message and nothing is drawn.
			Assert.StartsWith("Для чертежей общего вида", x_TestModel.Run(x_TestModel.Settings()));
			Assert.Empty(x_TestModel.Objects(path, "line", "top"));

			SelectTopView(path);
			Assert.Equal("", x_TestModel.Run(x_TestModel.Settings()));
			Assert.NotEmpty(x_TestModel.Objects(path, "line", "top"));
		}

		[Fact]
		public void Create_OtherDrawingOrNone_DrawsNothing()
		{
			string path = SampleDrawing("drawing other");
			Assert.StartsWith("Программа работает только", x_TestModel.Run(x_TestModel.Settings()));
			Assert.Empty(x_TestModel.Objects(path, "line", "top"));

			// With no drawing open, Run still returns an empty result.
			x_TestModel.Use(x_TestModel.Plates);
			Assert.Equal("", x_TestModel.Run(x_TestModel.Settings()));

			// An assembly drawing with no view to draw into.
			x_TestModel.Use(x_TestModel.Plates + "drawing assembly 10\n");
			Assert.Equal("", x_TestModel.Run(x_TestModel.Settings()));
		}

		[Fact]
		public void Create_DrawsPolygonWeldsAndSkipsWeldsOfSizeOne()
		{
			// The polygon weld has two segments that meet at y = 100. The size-1 weld runs from y
			// = 200 to 300, so no tick should pass 200.
			string path = x_TestModel.Use(x_TestModel.Plates + "drawing assembly 10\n" + x_TestModel.TopView + "\n"
				+ "polygonweld 20 1 2 200,0,20 200,100,20 200,200,20 SizeAbove=6 TypeAbove=WELD_TYPE_FILLET\n"
				+ "weld 21 1 2 200,200,20 200,300,20 SizeAbove=1 TypeAbove=WELD_TYPE_FILLET\n");

			x_TestModel.Run(x_TestModel.Settings());

			List<double> ticks = TickY(path, "top", 205);
			Assert.Equal(200, ticks.Max());
			Assert.Equal(2, ticks.Count(y => y == 100));
			Assert.Equal(2, x_TestModel.Objects(path, "text", "top").Count);
		}

		[Fact]
		public void SectionSymbols_CircleForASquareButtWeldAndFlagForASiteWeld()
		{
			string front = "drawing assembly 10\nview front 0,0,0 1,0,0 0,0,1 -50,-50,-350 450,300,50 10\n";
			string path = x_TestModel.Use(x_TestModel.Plates + front + "weld 20 1 2 200,0,20 200,300,20 SizeAbove=6 TypeAbove=WELD_TYPE_SQUARE_GROOVE_SQUARE_BUTT\n");
			x_TestModel.Run(x_TestModel.Settings());
			Assert.Single(x_TestModel.Objects(path, "circle", "front"));

			// ShopWeld=false makes this a site weld. Its flag is expected as two lines, with no
			// filled polygon.
			path = x_TestModel.Use(x_TestModel.Plates + front + "weld 20 1 2 200,0,20 200,300,20 ShopWeld=false SizeAbove=6 TypeAbove=WELD_TYPE_FILLET\n");
			x_TestModel.Run(x_TestModel.Settings());
			Assert.Equal(2, x_TestModel.Objects(path, "line", "front").Count);
			Assert.Empty(x_TestModel.Objects(path, "polygon", "front"));
		}

		[Fact]
		public void DeleteWelds_RemovesWhatCreateDrewAndNothingElse()
		{
			string path = Sample(ForeignLine);
			x_TestModel.Run(x_TestModel.Settings());
			x_Settings settings = x_TestModel.Settings();
			settings.DeleteOnly = true;
			// A plane of the caller's own; Run must put exactly this instance back after it works
			// in other planes.
			TransformationPlane userPlane = new TransformationPlane();
			new Model().GetWorkPlaneHandler().SetCurrentTransformationPlane(userPlane);

			Assert.Equal("", x_TestModel.Run(settings));

			Assert.Same(userPlane, new Model().GetWorkPlaneHandler().GetCurrentTransformationPlane());

			Assert.Contains("Attributes.Arrowhead.Width=1 ", Assert.Single(x_TestModel.Objects(path, "line", "top")));
			Assert.Empty(x_TestModel.Objects(path, "text", "top"));
			Assert.Empty(x_TestModel.Objects(path, "polygon", "front"));
		}

		[Fact]
		public void Settings_ShapeWhatIsDrawn()
		{
			string path = Sample();
			x_Settings settings = x_TestModel.Settings();
			settings.SiteWeld.Draw = false;
			settings.ShopWeld.Sing = false;
			settings.WeldSectionSing = false;
			settings.ShopWeld.Symbol_Height = 3;
			settings.ColorIndex = 4;

			x_TestModel.Run(settings);

			List<string> lines = x_TestModel.Objects(path, "line", "top");
			Assert.Equal(42, lines.Count);
			Assert.All(lines, l => Assert.Contains("Attributes.Line.Color=Blue ", l));
			// With Symbol_Height 3, the first tick is expected to run from the stiffener face at x
			// = 205 to x = 235.
			Assert.Contains("StartPoint=205,0,0 EndPoint=235,0,0 ", lines[0]);
			Assert.Empty(x_TestModel.Objects(path, "text", "top"));
			Assert.Empty(x_TestModel.Objects(path, "polygon", "front"));
		}

		[Fact]
		public void WeldMark_StandsClearOfItsOwnSymbol()
		{
			string path = Sample();
			x_Settings settings = x_TestModel.Settings();
			settings.SiteWeld.Symbol_Height = 4;

			x_TestModel.Run(settings);

			List<string> texts = x_TestModel.Objects(path, "text", "top");
			Assert.Contains("InsertionPoint=247.5,115,0 TextString=\"6\" ", texts[0]);
			Assert.Contains("InsertionPoint=267.5,265,0 TextString=\"8\" ", texts[2]);
		}

		[Fact]
		public void HiddenWeld_IsDrawnBroken()
		{
			// The bottom view's Y axis points to -Y, so tick Y values fall and their steps are
			// negative.
			string path = Sample("view bottom 0,0,0 1,0,0 0,-1,0 -50,-350,-300 450,50,50 10\n");

			x_TestModel.Run(x_TestModel.Settings());

			List<double> top = TickY(path, "top", 205), bottom = TickY(path, "bottom", 205);
			// A visible weld gives evenly spaced ticks 10 apart. The hidden one seen from below
			// adds gaps of 20, and steps smaller than 5 are ignored. Rounding keeps float noise
			// out of Distinct.
			Assert.Equal(new[] { 10.0 }, top.Zip(top.Skip(1), (a, b) => b - a).Distinct());
			Assert.Equal(new[] { -10.0, -20.0 }, bottom.Zip(bottom.Skip(1), (a, b) => System.Math.Round(b - a, 6)).Distinct().Where(d => d < -5));
		}

		[Fact]
		public void CalcHideParts_CountsThePartsAboveThePoint()
		{
			x_TestModel.Use(x_TestModel.Plates);
			Assembly assembly = (Assembly)new Model().SelectModelObject(new Identifier(10));
			List<Tekla.Structures.Model.Solid> solids = new x_Assembly(new List<Assembly>() { assembly }).GetSolidList();

			// The base plate spans z 0..20 and the stiffener x 195..205. A line starting above the
			// plate crosses 0 solids, one from below crosses 1, and one under the stiffener
			// crosses 2. The last argument caps the count, so the same line gives 1 with a cap of
			// 1.
			Assert.Equal(0, x_Drawer.CalcHideParts(solids, new Point(300, 150, 30), new Point(300, 150, 500), 2));
			Assert.Equal(1, x_Drawer.CalcHideParts(solids, new Point(300, 150, -10), new Point(300, 150, 500), 2));
			Assert.Equal(2, x_Drawer.CalcHideParts(solids, new Point(200, 150, -10), new Point(200, 150, 500), 2));
			Assert.Equal(1, x_Drawer.CalcHideParts(solids, new Point(200, 150, -10), new Point(200, 150, 500), 1));
		}

		[Fact]
		public void DelColladeWeld_Line_DropsTheLowerOverlapAndKeepsTheRest()
		{
			x_View view = TopView();
			// The weld at y = 2, z = -5 lies under the one at y = 0, z = 0 and is dropped. The one
			// at z = -10 overlaps it on 50..100 and keeps only 100..200. The weld at y = 200 is
			// untouched.
			List<x_Weld> welds = new List<x_Weld>() { Weld(0, 2, 100, 2, -5), Weld(0, 0, 100, 0, 0), Weld(50, 0, 200, 0, -10), Weld(0, 200, 100, 200, -5) };

			List<x_Weld> left = x_Drawer.DelColladeWeld_Line(welds, x_TestModel.Settings(), view);

			// The trimmed remainder ends up last in the result.
			Assert.Equal(new[] { 0.0, 200.0, 0.0 }, left.Select(w => w.StartPoint.Y));
			Assert.Equal(100, System.Math.Min(left[2].StartPoint.X, left[2].EndPoint.X), 6);
			Assert.Equal(200, System.Math.Max(left[2].StartPoint.X, left[2].EndPoint.X), 6);
		}

		[Fact]
		public void DelColladeWeld_Orto_KeepsTheHighestOfCollidingSymbols()
		{
			x_View view = TopView();
			// The low and high symbols sit on the same spot; only the higher one is kept, and the
			// input order is kept.
			x_Weld low = Weld(0, 0, 0, 0, -50), high = Weld(0, 0, 0, 0, 0), far = Weld(100, 0, 100, 0, -50);

			List<x_Weld> left = x_Drawer.DelColladeWeld_Orto(new List<x_Weld>() { low, high, far }, x_TestModel.Settings(), view);

			Assert.Equal(new[] { high, far }, left);
		}

		[Fact]
		public void View_ClipsAWeldToItsRestrictionBox()
		{
			x_View view = TopView();

			// The top view's box spans X -50..450, Y -50..350 and Z -50..300. The crossing segment
			// is clipped at y = 350, and one at z = 400 lies outside, giving null.
			LineSegment inside = view.Intersection(new Point(0, 0, 10), new Point(100, 0, 10));
			LineSegment crossing = view.Intersection(new Point(0, 0, 10), new Point(0, 1000, 10));

			Assert.Equal(100, inside.Length(), 6);
			Assert.Equal(350, System.Math.Max(crossing.Point1.Y, crossing.Point2.Y), 6);
			Assert.Null(view.Intersection(new Point(0, 0, 400), new Point(100, 0, 400)));
		}
	}
}
