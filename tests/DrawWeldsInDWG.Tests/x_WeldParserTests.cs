/*
 * Checks how x_WeldParser reads a model weld into x_Weld objects. Each case writes a small plate
 * model as text and selects weld 20 from it. It passes that weld, three fresh x_Weld objects and
 * the settings to the x_WeldParser constructor, which fills the objects in place. The tests then
 * check the joint kind, the corner points, the outward directions and the mark texts.
 */
using Tekla.Structures;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Xunit;

namespace DrawWeldsInDWG.Tests
{
	public class x_WeldParserTests
	{
		/// <summary>
		/// Two plates meeting edge to edge at x = 200 at the same height, for a butt joint.
		/// </summary>
		const string ButtPlates =
			"plate 1 10 0,0,5 200,0,5 200,300,5 0,300,5 PROFILE_TYPE=B PROFILE.HEIGHT=10 PROFILE.WIDTH=200\n"
		  + "plate 2 10 200,0,5 400,0,5 400,300,5 200,300,5 PROFILE_TYPE=B PROFILE.HEIGHT=10 PROFILE.WIDTH=200\n"
		  + "assembly 10 1 2\n";

		/// <summary>
		/// Identifier 20 must match the weld id written in each model string. The parser object
		/// itself is discarded; only the three filled x_Weld objects are checked.
		/// </summary>
		static x_Weld[] Parse(string model, x_Settings settings)
		{
			x_TestModel.Use(model);
			Weld weld = (Weld)new Model().SelectModelObject(new Identifier(20));
			x_Weld[] welds = { new x_Weld(settings), new x_Weld(settings), new x_Weld(settings) };
			new x_WeldParser(weld, welds[0], welds[1], welds[2], settings);
			return welds;
		}

		static void AssertPoint(double x, double y, double z, Point p)
		{
			Assert.Equal(x, p.X, 6);
			Assert.Equal(y, p.Y, 6);
			Assert.Equal(z, p.Z, 6);
		}

		[Fact]
		public void TJointWeldedBothSides_GivesAFilletInEachCorner()
		{
			x_Weld[] welds = Parse(x_TestModel.Plates + "weld 20 1 2 200,0,20 200,300,20"
				+ " SizeAbove=6 TypeAbove=WELD_TYPE_FILLET SizeBelow=6 TypeBelow=WELD_TYPE_FILLET", x_TestModel.Settings());

			Assert.Equal(x_Weld.RelativePosition.T_conn, welds[0].PartPos);
			// Stiffener plate 2 stands at x = 200 with thickness 10, so its faces are at 195 and
			// 205. The above side goes on the +X face and the below side on the -X face, each with
			// DirOut pointing away from its corner.
			AssertPoint(205, 0, 20, welds[0].StartPoint);
			AssertPoint(205, 300, 20, welds[0].EndPoint);
			AssertPoint(1, 0, 1, welds[0].DirOut);
			Assert.Equal(x_Weld.RelativePosition.T_conn, welds[1].PartPos);
			AssertPoint(195, 0, 20, welds[1].StartPoint);
			AssertPoint(-1, 0, 1, welds[1].DirOut);
			// A T joint uses only two of the objects; the third stays None.
			Assert.Equal(x_Weld.RelativePosition.None, welds[2].PartPos);
		}

		[Fact]
		public void ButtJoint_GivesAButtWeldOnTheFace()
		{
			x_Weld[] welds = Parse(ButtPlates + "weld 20 1 2 200,0,10 200,300,10 SizeAbove=10 TypeAbove=WELD_TYPE_BEVEL_GROOVE_SINGLE_V_BUTT"
				, x_TestModel.Settings());

			Assert.Equal(x_Weld.RelativePosition.Butt, welds[0].PartPos);
			// The butt weld sits on the top face at z = 10 and points straight up.
			AssertPoint(200, 0, 10, welds[0].StartPoint);
			AssertPoint(0, 0, 1, welds[0].DirOut);
			Assert.Equal(x_Weld.RelativePosition.None, welds[1].PartPos);
		}

		[Fact]
		public void AlignVector_OnADiagonalPicksTheFirstAxis()
		{
			Vector vector = new Vector(1, 1, 0);
			x_CoordinateSystem coorSys = new x_CoordinateSystem(new Point(0, 0, 0), new Vector(1, 0, 0), new Vector(0, 1, 0));

			// (1, 1, 0) is equally close to X and Y; the tie goes to X, the first axis.
			AssertPoint(1, 0, 0, x_Math.Vector.AlignVector(ref vector, coorSys));
		}

		/// <summary>
		/// prefix is the fld_weldPrefix index. 0 gives the size only, 1 gives L/V/K/X, 2 gives Kf,
		/// and 3 gives the reference text, falling back to the size when there is none. In the K
		/// and X rows both sides show the sum of the two sizes, 5 + 4 = 9 and 5 + 5 = 10. With
		/// WeldSizeDef 6, the plain below fillet of size 6 gets an empty mark while the above side
		/// keeps 6-100.
		/// </summary>
		[Theory]
		[InlineData("SizeAbove=6 TypeAbove=WELD_TYPE_FILLET SizeBelow=5 TypeBelow=WELD_TYPE_FILLET", 0, false, false, 0, "6", "5")]
		[InlineData("SizeAbove=6 TypeAbove=WELD_TYPE_FILLET PrefixAboveLine=a", 1, false, false, 0, "aL6", "")]
		[InlineData("SizeAbove=6 TypeAbove=WELD_TYPE_FILLET", 2, false, false, 0, "Kf6", "")]
		[InlineData("SizeAbove=6 TypeAbove=WELD_TYPE_FILLET ReferenceText=R1", 3, false, false, 0, "R1", "")]
		[InlineData("SizeAbove=6 TypeAbove=WELD_TYPE_FILLET", 3, false, false, 0, "6", "")]
		[InlineData("SizeAbove=5 TypeAbove=WELD_TYPE_J_GROOVE_J_BUTT SizeBelow=4 TypeBelow=WELD_TYPE_FLARE_BEVEL_GROOVE", 1, false, false, 0, "K9", "K9")]
		[InlineData("SizeAbove=5 TypeAbove=WELD_TYPE_U_GROOVE_SINGLE_U_BUTT SizeBelow=5 TypeBelow=WELD_TYPE_FLARE_V_GROOVE", 1, false, false, 0, "X10", "X10")]
		[InlineData("SizeAbove=6 TypeAbove=WELD_TYPE_FILLET LengthAbove=100 SizeBelow=6 TypeBelow=WELD_TYPE_FILLET ReferenceText=R1", 0, true, true, 0, "6-100 (R1)", "6 (R1)")]
		[InlineData("SizeAbove=6 TypeAbove=WELD_TYPE_FILLET LengthAbove=100 SizeBelow=6 TypeBelow=WELD_TYPE_FILLET", 0, true, false, 6, "6-100", "")]
		public void Marks(string weld, int prefix, bool length, bool textRef, double sizeDef, string markAbove, string markBelow)
		{
			x_Settings settings = x_TestModel.Settings();
			settings.WeldPrefix = prefix;
			settings.Length = length;
			settings.TextRef = textRef;
			settings.WeldSizeDef = sizeDef;

			// The weld runs along the foot of the stiffener, on top of the base plate at z = 20.
			x_Weld[] welds = Parse(x_TestModel.Plates + "weld 20 1 2 200,0,20 200,300,20 " + weld, settings);

			// The above side goes to welds[0] and the below side to welds[1]; a side with no weld
			// gives an empty mark.
			Assert.Equal(markAbove, welds[0].Mark);
			Assert.Equal(markBelow, welds[1].Mark);
		}
	}
}
