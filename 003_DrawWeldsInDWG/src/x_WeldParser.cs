/*
 * Turns one Tekla weld into up to three drawing weld symbols by working out how the two welded
 * parts meet and writing end points, a middle point, two leg directions, an outward direction, a
 * position kind, a place and mark text into x_Weld objects that the caller supplies. Both
 * constructors reduce the weld to a segment p1–p2 and then run Constructor. Constructor sets the
 * place, builds the marks, and calls WeldLocation, which probes each part's solid with lines and
 * planes into SideLines and tries the layout tests in a fixed order before falling back to
 * Default. CheckWeldLength then clips the symbols to the checked part's solid using edge lines
 * kept in fields. Fields written by earlier steps are read by later ones, so the order of these
 * calls matters.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Tekla.Structures;
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Solid;
using Te = Tekla.Structures.Geometry3d;
using TD = Tekla.Structures.Drawing;
using TModel = Tekla.Structures.Model;
using miss = System.Reflection.Missing;

namespace DrawWeldsInDWG
{
    //===========================================
    class x_WeldParser
    {
        //-------------

        x_Weld fld_w1;
        /// <summary>
        /// The three x_Weld objects belong to the caller and are filled in place. fld_w1 gets the
        /// above-side weld and fld_w2 the below-side weld. fld_w3 gets a second piece of the below
        /// weld only when CheckWeldLength splits it across two edges; otherwise this class only
        /// gives it the place, the mark, the triangle flag and the plate normal.
        /// </summary>
        x_Weld fld_w2;
        x_Weld fld_w3;

        //-------------

        class SideLines
        {
            /// <summary>
            /// SideLines holds the probe lines of one part and the points where they hit the other
            /// part's solid. Middle, AboveEdge, BelowEdge, Above and Below are parallel lines: one
            /// midway between the part's two faces, one on each face, and one 3 outside each face.
            /// Every point stays null when its line finds no hit near the line's origin. Thickness
            /// is the face-to-face distance of the plate or wall.
            /// </summary>
            public double Thickness;

            //Side middle line
            public Line Middle;
            public Point PM;

            //Side up line
            public Line Above;
            public Line AboveEdge;
            /// <summary>
            /// PA_0 is the hit of the Above line nearest its origin. PA_1 is the second point that
            /// NearestPoint returns with it, and later steps use PA_1→PA_0 as a direction along
            /// part2. PA_corner is the hit of the face line. The PB_ fields mirror these on the
            /// below side.
            /// </summary>
            public Point PA_0;
            public Point PA_1; //pomocný bod - je na stěně profilu
            public Point PA_corner; //nohla profilu T
            //Side down line
            public Line Below;
            public Line BelowEdge;
            public Point PB_0;
            public Point PB_1;
            public Point PB_corner;

            /// <summary>
            /// These are hits of a line that crosses the part at the weld's three-quarter point.
            /// P_Cros_1 comes from the same line shifted 30 along the outer-hit direction, so it is
            /// null whenever no outer hit pair exists.
            /// </summary>
            public Point P_Cros_0;
            public Point P_Cros_1;
        };

        //-------------

        bool fld_checkLength;
        /// <summary>
        /// fld_checkLength becomes true only when WeldSideLine_Part builds lines for a profile, and
        /// only Default clears it. fld_checkedPart is the part whose lines WeldSideLine built most
        /// recently, and Default clears it. CheckWeldLength cuts against this part's solid.
        /// </summary>
        Part fld_checkedPart;
        Line fld_edge2;
        Line fld_edge3;

        //-------------

        enum Type
        {
            /// <summary>
            /// These are the symbol families the parser works with. K and X reach the mark text
            /// through the merge in SetType, when V sits on both sides or W sits on both sides.
            /// </summary>
            None,
            L,
            V,
            K,
            W,
            X,
            Butt
        };

        /// <summary>
        /// These are the parsed types of the two sides, and a side stays None when its size is 0.
        /// SetType writes them, and Connection_Half_T reads them to flip leg directions for groove
        /// types.
        /// </summary>
        Type fld_typeAbowe;
        Type fld_typeBelow;

        //===========================
        public x_WeldParser(Weld weldRef, x_Weld w1, x_Weld w2, x_Weld w3, x_Settings settings)
        {
            // The caller's x_Weld instances are stored first, because every step that follows
            // writes straight into them.
            fld_w1 = w1;
            fld_w2 = w2;
            fld_w3 = w3;

            //get polygon
            Te.CoordinateSystem system = weldRef.GetCoordinateSystem();
            // The X axis of the weld's system is taken to span the weld, so the segment is centred
            // on Origin with half of that length on each side. For example, an AxisX 200 long puts
            // p1 100 before Origin and p2 100 after it.
            double len = x_Math.Vector.Length(system.AxisX) / 2;
            Point p1 = x_Math.Translate.PointNew(system.Origin, system.AxisX, -len);
            Point p2 = x_Math.Translate.PointNew(system.Origin, system.AxisX, len);

            Constructor(weldRef, p1, p2, settings);
        }

        //===========================
        public x_WeldParser(PolygonWeld weldRef, 
            Point p1, Point p2, x_Weld w1, x_Weld w2, x_Weld w3, x_Settings settings)
        {
            // Polygon welds bring their own segment end points. Everything after this uses only
            // p1, p2 and the properties of the weld.
            fld_w1 = w1;
            fld_w2 = w2;
            fld_w3 = w3;

            Constructor(weldRef, p1, p2, settings);
        }

        //===============================
        void Constructor(BaseWeld weldRef, 
            Point p1, Point p2, x_Settings settings)
        {
            // PartPos starts as None on all three symbols. The layout tests only set it for a side
            // that has a positive size and a type other than NONE, and CheckWeldLength skips the
            // whole clipping when fld_w2 stays None.
            fld_w1.PartPos = x_Weld.RelativePosition.None;
            fld_w2.PartPos = x_Weld.RelativePosition.None;
            fld_w3.PartPos = x_Weld.RelativePosition.None;

            //set site
            SetWeldPlace(weldRef);

            //get type
            SetType(weldRef, settings);

            //get position
            WeldLocation(weldRef, p1, p2);

            //check length
            if (fld_checkLength)
            {
                // This runs only after WeldSideLine_Part has succeeded for one of the parts. It
                // needs the PartPos, DirOut and edge lines that WeldLocation has just produced, so
                // it must follow that call.
                CheckWeldLength();
            }

            //middle point offset
            if (fld_w1.MiddlePoint != null)
            {
                // The middle point of each placed weld is moved toward EndPoint by 15% of the
                // weld's length. For example, a weld 200 long has its middle point put 30 past the
                // centre. This runs after CheckWeldLength, so it uses the clipped ends.
                Vector v_out = x_New.Vector(fld_w1.StartPoint, fld_w1.EndPoint);
                double len = Distance.PointToPoint(fld_w1.StartPoint, fld_w1.EndPoint) * 0.15;
                x_Math.Translate.Point(fld_w1.MiddlePoint, v_out, len);
            }
            //middle point offset
            if (fld_w2.MiddlePoint != null)
            {
                // The same 15% shift is applied to the below weld.
                Vector v_out = x_New.Vector(fld_w2.StartPoint, fld_w2.EndPoint);
                double len = Distance.PointToPoint(fld_w2.StartPoint, fld_w2.EndPoint) * 0.15;
                x_Math.Translate.Point(fld_w2.MiddlePoint, v_out, len);
            }
            //middle point offset
            if (fld_w3.MiddlePoint != null)
            {
                // Inside this class fld_w3 only gets a middle point when CheckWeldLength splits
                // the below weld into two pieces.
                Vector v_out = x_New.Vector(fld_w3.StartPoint, fld_w3.EndPoint);
                double len = Distance.PointToPoint(fld_w3.StartPoint, fld_w3.EndPoint) * 0.15;
                x_Math.Translate.Point(fld_w3.MiddlePoint, v_out, len);
            }
        }
        //=======================================
        void SetWeldPlace(BaseWeld weldRef)
        {
            // All three symbols share one place. It is Shop when the model weld is a shop weld and
            // Site otherwise.
            x_Weld.Place site = x_Weld.Place.Shop;
            if (!weldRef.ShopWeld)
            {
                site = x_Weld.Place.Site;
            }
            fld_w1.Site = site;
            fld_w2.Site = site;
            fld_w3.Site = site;
        }

        //=======================================
        void SetType(BaseWeld weld, x_Settings settings)
        {
            // Builds the above mark for w1 and the below mark for w2, which w3 copies. Each mark
            // comes from the weld's type, size, prefix, length and reference text, formatted by
            // the settings. A side whose size is 0 keeps type None and empty mark and size
            // strings, but these still go through PrefixByIndex.
            fld_typeAbowe = Type.None;
            fld_typeBelow = Type.None;

            string markA = "";
            string markB = "";
            string sizeA = "";
            string sizeB = "";

            //mark
            if (weld.SizeAbove != 0)
            {
                // The mark is the Tekla prefix followed by the family letter. The size text uses
                // double.ToString, so a fractional size is printed in the current culture's
                // format.
                fld_typeAbowe = WeldTypeByTekla(weld.TypeAbove);
                markA = weld.PrefixAboveLine + WeldTypeToString(fld_typeAbowe);
                sizeA = weld.SizeAbove.ToString();
            }
            if (weld.SizeBelow != 0)
            {
                fld_typeBelow = WeldTypeByTekla(weld.TypeBelow);
                markB = weld.PrefixBelowLine + WeldTypeToString(fld_typeBelow);
                sizeB = weld.SizeBelow.ToString();
            }

            //match mark
            if (fld_typeAbowe == Type.V &&
                fld_typeBelow == Type.V)
            {
                // When both sides are V, they merge into one K mark with the sizes added, and the
                // above prefix is used for both sides. For example, 4 above and 6 below become
                // size "10", and with prefix index 1 both sides then read prefix + "K10".
                markA = weld.PrefixAboveLine + "K";
                markB = markA;
                sizeA = (weld.SizeAbove + weld.SizeBelow).ToString();
                sizeB = sizeA;
            }
            //match mark
            if (fld_typeAbowe == Type.W &&
                fld_typeBelow == Type.W)
            {
                // The same merge turns W on both sides into X, again with the two sizes added.
                markA = weld.PrefixAboveLine + "X";
                markB = markA;
                sizeA = (weld.SizeAbove + weld.SizeBelow).ToString();
                sizeB = sizeA;
            }

            //prefix
            markA = PrefixByIndex(settings.WeldPrefix, weld, markA, sizeA);
            markB = PrefixByIndex(settings.WeldPrefix, weld, markB, sizeB);

            //lenth
            if (settings.Length)
            {
                // When length display is on, a positive side length is added after a dash. For
                // example, "L5" with LengthAbove 100 becomes "L5-100".
                if (weld.LengthAbove > 0)
                {
                    markA = markA + "-" + weld.LengthAbove.ToString();
                }
                if (weld.LengthBelow > 0)
                {
                    markB = markB + "-" + weld.LengthBelow.ToString();
                }
            }

            //welding reference
            if(settings.TextRef && weld.ReferenceText != "")
            {
                // When enabled, a reference text that is not empty is added in parentheses to both
                // marks.
                markA = markA + " (" + weld.ReferenceText + ")";
                markB = markB + " (" + weld.ReferenceText + ")";
            }

            // fld_w3 starts with the below mark, because it can only become a split piece of the
            // below weld.
            fld_w1.Mark = markA;
            fld_w2.Mark = markB;
            fld_w3.Mark = fld_w2.Mark;

            //prusvih
            if (fld_typeAbowe == Type.Butt)
            {
                // Square butt welds turn off the triangle flag. On the below side the flag is
                // cleared on both below symbols.
                fld_w1.Triangle = false;
            }
            if (fld_typeBelow == Type.Butt)
            {
                fld_w2.Triangle = false;
                fld_w3.Triangle = false;
            }

            //default weld
            if (weld.SizeAbove == settings.WeldSizeDef)
            {
                // A side whose size equals the default size hides its mark, unless length display
                // is on and that side has a positive length. For example, with default 4,
                // SizeAbove 4 and LengthAbove 0, the w1 mark is empty.
                if (!(settings.Length &&
                    (weld.LengthAbove > 0)))
                {
                    fld_w1.Mark = "";
                }
            }
            //default weld
            if (weld.SizeBelow == settings.WeldSizeDef)
            {
                if (!(settings.Length &&
                    (weld.LengthBelow > 0)))
                {
                    // The below side follows the same rule and clears both below symbols.
                    fld_w2.Mark = "";
                    fld_w3.Mark = "";
                }
            }

        }

        //======================================
        Type WeldTypeByTekla(TModel.BaseWeld.WeldTypeEnum type)
        {
            // Collapses Tekla's weld types into the parser's families. Fillet and any type not
            // listed become L. Single V butt, V with broad root face, U and flare V become W.
            // Single bevel, bevel with broad root face, J and flare bevel become V. Square butt
            // becomes Butt.
            switch (type)
            {
                case BaseWeld.WeldTypeEnum.WELD_TYPE_FILLET:
                    return Type.L;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_BEVEL_GROOVE_SINGLE_V_BUTT:
                    return Type.W;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_BEVEL_GROOVE_SINGLE_BEVEL_BUTT:
                    return Type.V;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_SQUARE_GROOVE_SQUARE_BUTT:
                    //prusvih
                    return Type.Butt;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_SINGLE_V_BUTT_WITH_BROAD_ROOT_FACE:
                    return Type.W;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_SINGLE_BEVEL_BUTT_WITH_BROAD_ROOT_FACE:
                    return Type.V;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_U_GROOVE_SINGLE_U_BUTT:
                    return Type.W;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_J_GROOVE_J_BUTT:
                    return Type.V;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_FLARE_V_GROOVE:
                    return Type.W;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_FLARE_BEVEL_GROOVE:
                    return Type.V;
                default:
                    return Type.L;
            }
        }

        //======================================
        string WeldTypeToString(Type type)
        {
            // Gives the mark letter for each family. W prints as "V" just like V, so the two
            // differ only in the K/X merge of SetType. Butt prints as "][", and any other value
            // gives "L".
            switch (type)
            {
                case Type.L:
                    return "L";
                case Type.V:
                    return "V";
                case Type.K:
                    return "K";
                case Type.W:
                    return "V";
                case Type.X:
                    return "X";
                case Type.Butt:
                    return "][";
               default:
                    return "L";
            }
        }

        //=====================================
        void WeldLocation(BaseWeld weldRef, 
            Point p1, Point p2)
        {
            // The main part goes first only when it is a contour plate and the secondary part is
            // not; in every other case the secondary part goes first. Both parts are probed
            // against each other, and the layout tests run in a fixed order. The first test that
            // accepts writes the symbols and ends the search, and Default handles whatever is
            // left.
            List<Part> parts = new List<Part>();
            Part mainPart = weldRef.MainObject as Part;
            Part secPart = weldRef.SecondaryObject as Part;

            ContourPlate mainPlate = weldRef.MainObject as ContourPlate;
            if (weldRef.SecondaryObject is ContourPlate)
            {
                parts.Add(secPart);
                parts.Add(mainPart);
            }
            else if (mainPlate != null)
            {
                parts.Add(mainPart);
                parts.Add(secPart);
            }
            else
            {
                parts.Add(secPart);
                parts.Add(mainPart);
            }

            // parts[0] is probed against parts[1] first. If SimplConnection recognises a layout
            // from these lines alone, the search ends here.
            SideLines part1Lines = WeldSideLine(parts[0], parts[1], weldRef, p1, p2);
            if (SimplConnection(part1Lines, weldRef, p1, p2))
            {
                return;
            }

            // The reverse probe comes next. When it yields lines, it also sets fld_checkedPart to
            // parts[1], which then becomes the part that SimplConnection and CheckWeldLength use.
            SideLines part2Lines = WeldSideLine(parts[1], parts[0], weldRef, p1, p2);
            if (SimplConnection(part2Lines, weldRef, p1, p2))
            {
                return;
            }

            // Half-T is tried with the parts in probe order, then again with the parts and their
            // lines swapped.
            if (Connection_Half_T(parts[0], parts[1], 
                part1Lines, part2Lines, weldRef, p1, p2))
            {
                return;
            }
            if (Connection_Half_T(parts[1], parts[0],
                part2Lines, part1Lines, weldRef, p1, p2))
            {
                return;
            }

            // Corner-to-corner is tried once, with the parts in probe order.
            if (Connection_ConerToConer(parts[0], parts[1],
                part1Lines, part2Lines, weldRef, p1, p2))
            {
                return;
            }

            // Default runs when no layout was recognised. It clears fld_checkLength, so
            // Constructor then skips CheckWeldLength.
            Default(parts[0], parts[1], weldRef, p1, p2);

        }

        //===========================================
        SideLines WeldSideLine(Part part1, Part part2,
            BaseWeld weldRef, Point p1, Point p2)
        {
            // Builds part1's probe lines, either from the plate plane or from the profile walls,
            // and intersects each line with part2's solid. It keeps the hit nearest the line's
            // origin within 30. It returns null when part1's lines cannot be built, and in that
            // case fld_checkedPart is left as it was.
            SideLines results = null;

            ContourPlate plate = part1 as ContourPlate;
            if (plate != null)
            {
                results = WeldSideLine_ContourPlate(plate, weldRef, p1, p2);
            }
            else
            {
                results = WeldSideLine_Part(part1, weldRef, p1, p2);
            }

            if (results == null) { return results; }


            //offset
            double offset = 30;

            //intersect
            Solid solid = part2.GetSolid();

            //upping point
            ArrayList intersect0 = x_Math.Intersection.SolidAndLine(solid, 
                results.Above, results.Above.Origin);
            // The hit of the Above line on part2 gives PA_0, and the out argument gives PA_1.
            results.PA_0 = x_Algorithm.PointList.NearestPoint(intersect0, 
                results.Above.Origin, offset, out results.PA_1);

            //upping point
            ArrayList intersect1 = x_Math.Intersection.SolidAndLine(solid,
                results.AboveEdge, results.AboveEdge.Origin);
            // The hit of the face line uses the same 30 search distance around the line's origin.
            results.PA_corner= x_Algorithm.PointList.NearestPoint(intersect1, 
                results.AboveEdge.Origin, offset);

            //founf upping line
            if(results.PA_0 != null && results.PA_corner != null)
            {
                // When both the outer hit and the face hit exist, the line through them crosses
                // the other three probe lines. Middle, BelowEdge and Below have their origins
                // moved onto it, so the middle and below searches that follow start from the same
                // section as the above hits.
                Line lineC = x_New.Line(results.PA_0, results.PA_corner);
                results.Middle.Origin = Intersection.LineToLine
                    (lineC, results.Middle).Point1;
                results.BelowEdge.Origin = Intersection.LineToLine
                    (lineC, results.BelowEdge).Point1;
                results.Below.Origin = Intersection.LineToLine
                    (lineC, results.Below).Point1;
            }

            //middle point
            ArrayList intersect2 = x_Math.Intersection.SolidAndLine(solid,
                results.Middle, results.Middle.Origin);
            // The hit of the Middle line gives PM. PM on its own, with no outer hits, is the
            // pattern that SimplConnection reads as a butt joint.
            results.PM = x_Algorithm.PointList.NearestPoint(intersect2,
                results.Middle.Origin, offset);

            //down  point
            ArrayList intersect3 = x_Math.Intersection.SolidAndLine(solid,
                results.Below, results.Below.Origin);
            // The Below line gives PB_0 and PB_1, mirroring the above side.
            results.PB_0 = x_Algorithm.PointList.NearestPoint(intersect3,
                results.Below.Origin, offset, out results.PB_1);

            //down  point
            ArrayList intersect4 = x_Math.Intersection.SolidAndLine(solid,
                results.BelowEdge, results.BelowEdge.Origin);
            // The below face line gives PB_corner.
            results.PB_corner = x_Algorithm.PointList.NearestPoint(intersect4,
                results.BelowEdge.Origin, offset);

            //-----------------
            //check parts

            //weld quarter
            double distance = Distance.PointToPoint(p1, p2);
            // A line across the part is placed at the three-quarter point of the weld: the middle
            // moved a quarter of the length toward p2. For example, with p1 at 0 and p2 at 400 it
            // sits at 300.
            Vector vPart = x_New.Vector(p1, p2);
            Point weldMiddle = x_Math.Middel.Point(p1, p2);
            x_Math.Translate.Point(weldMiddle, vPart, distance / 4);

            // Its direction runs from the Above origin to the Below origin, so it crosses the
            // part's thickness.
            Vector vWeld = x_New.Vector(results.Above.Origin, results.Below.Origin);
            Line linePart = x_New.Line(weldMiddle, vWeld);

            //single point
            ArrayList intersect5 = x_Math.Intersection.SolidAndLine(solid,
                linePart, linePart.Origin);
            // P_Cros_0 is part2's hit on that crossing line. It is searched within 30 plus half
            // the thickness, which is 35 for a 10 thick part.
            results.P_Cros_0 =x_Algorithm.PointList.NearestPoint(intersect5,
                weldMiddle, offset + results.Thickness / 2);

            //double point
            Vector v1 = null;
            // The second crossing line is shifted 30 along PA_1→PA_0, or along PB_1→PB_0 when the
            // above pair is missing. With neither pair there is no shift, and P_Cros_1 stays null.
            if (results.PA_0 != null && results.PA_1 != null)
            {
                v1 =x_New.Vector(results.PA_1, results.PA_0);
            }
            else if(results.PB_0 != null && results.PB_1 != null)
            {
                v1 = x_New.Vector(results.PB_1, results.PB_0);
            }
            if (v1 != null)
            {
                x_Math.Translate.Line(ref linePart, v1, offset);

                ArrayList intersect6 = x_Math.Intersection.SolidAndLine(solid,
                    linePart, linePart.Origin);
                results.P_Cros_1 =x_Algorithm.PointList.NearestPoint(intersect6,
                    linePart.Origin, offset + results.Thickness / 2);
            }


            // The part is recorded only on this non-null path. SimplConnection's third case and
            // CheckWeldLength both read it.
            fld_checkedPart = part1;


            // When both outer lines hit part2 but the face and middle lines miss, the corners are
            // made up. They are placed where the PA_0–PB_0 line meets the face lines, so
            // SimplConnection's corner case can still accept.
            if (results.PA_0 != null && results.PB_0 != null &&
                results.PA_corner == null && results.PB_corner == null &&
                results.PM == null)
            {
                Line line = x_New.Line(results.PA_0, results.PB_0);
                results.PA_corner = Intersection.LineToLine(line, 
                    results.AboveEdge).Point1;
                results.PB_corner = Intersection.LineToLine(line, 
                    results.BelowEdge).Point1;
            }

            return results;
        }

        //======================================
        SideLines WeldSideLine_ContourPlate(ContourPlate plate, 
            BaseWeld weldRef, Point p1, Point p2)
        {
            // For a plate, the lines come from the plate's own coordinate system. The weld's
            // middle point is projected onto the plane through the plate's origin with normal Z.
            // Middle runs in that plane, square to the weld, and the face lines lie half the
            // thickness away on each side along v0, so Above ends up on the same side as the
            // weld's middle point.
            Point middlePoint = x_Math.Middel.Point(p1, p2);
            Vector v1 = x_New.Vector(p1, p2);
            x_CoordinateSystem planeSystem = new x_CoordinateSystem(plate);
            double thickness = x_Profile.GetPlateThickness(plate);

            GeometricPlane plane = x_New.GeometricPlane(planeSystem.Origin, planeSystem.AxisOZ);
            Point pointToPlate = Projection.PointToPlane(middlePoint, plane);
            
            Vector v0 = x_New.Vector(pointToPlate, middlePoint);
            // If the weld's middle lies in that plane, v0 would be a zero vector, so the plate
            // normal is used instead.
            if (x_Math.Vector.IsZero(v0))
            {
                v0 = planeSystem.AxisOZ;
            }

            //offsets
            double offsetClip = 3;

            //return
            SideLines result = new SideLines()
            {
                Thickness = thickness,
                Middle = x_New.Line(pointToPlate, v1.Cross(planeSystem.AxisOZ))
            };

            // For a plate 10 thick, AboveEdge and Above lie 5 and 8 from Middle toward the weld,
            // and BelowEdge and Below lie 5 and 8 on the other side.
            result.AboveEdge = x_Math.Translate.LineNew(result.Middle, v0, thickness / 2);
            result.Above = x_Math.Translate.LineNew(result.AboveEdge, v0, offsetClip);

            result.BelowEdge = x_Math.Translate.LineNew(result.Middle, v0, -thickness / 2);
            result.Below = x_Math.Translate.LineNew(result.BelowEdge, v0, -offsetClip);

            return result;
        }

        //======================================
        SideLines WeldSideLine_Part(Part part,
            BaseWeld weldRef, Point w1, Point w2)
        {
            // For a profile, builds a local frame whose X runs along p1→p2. If the X axis of the
            // weld's system is not parallel to that direction, the old X becomes Y and Z is
            // recomputed as X cross Y.
            x_CoordinateSystem weldSystem = new x_CoordinateSystem(weldRef.GetCoordinateSystem());
            Vector wv = x_New.Vector(w1, w2);
            if (!x_Math.Vector.IsParallel(weldSystem.AxisOX, wv))
            {
                weldSystem.AxisOY = x_New.Vector(weldSystem.AxisOX);
                weldSystem.AxisOX = x_New.Vector(w1, w2);
                weldSystem.AxisOZ = weldSystem.AxisOX.Cross(weldSystem.AxisOY);
            }

            //settings
            double offsetStep = 3;
            // These are the tolerances in model units. Probe lines lie 30 from the weld axis. A
            // wall may be at most 30 thick. 15 is passed as the face search distance. Outer lines
            // lie 3 beyond a face, and the second probe line lies 3 further out than the first.
            double offsetSize = 30;
            double offsetFace = 15;
            double offsetThisc = 30;
            double offsetCenter = 3;

            //get intersection points
            x_Profile.Type profType = x_Profile.GetProfileType(part);

            Point wm = x_Math.Middel.Point(w1, w2);
            switch (profType)
            {
                case x_Profile.Type.I_beam:
                    double length = Distance.PointToPoint(w1, w2);
                    x_Math.Translate.Point(wm, weldSystem.AxisOX, length * 0.25);
                    break;
                case x_Profile.Type.Round_tube:
                case x_Profile.Type.Square_tube:
                    break;
            }

            //get lines
            List<Line> lines = new List<Line>();
            // Four candidate lines are built, each 30 from the weld axis toward +Y, −Y, +Z or −Z,
            // and each running parallel to the other cross axis.
            Point p1 = x_Math.Translate.PointNew(wm, weldSystem.AxisOY, offsetSize);
            Point p2 = x_Math.Translate.PointNew(p1, weldSystem.AxisOZ, offsetSize);
            lines.Add(x_New.Line(p1, p2));
            p1 = x_Math.Translate.PointNew(wm, weldSystem.AxisOY, -offsetSize);
            p2 = x_Math.Translate.PointNew(p1, weldSystem.AxisOZ, -offsetSize);
            lines.Add(x_New.Line(p1, p2));
            p1 = x_Math.Translate.PointNew(wm, weldSystem.AxisOZ, offsetSize);
            p2 = x_Math.Translate.PointNew(p1, weldSystem.AxisOY, offsetSize);
            lines.Add(x_New.Line(p1, p2));
            p1 = x_Math.Translate.PointNew(wm, weldSystem.AxisOZ, -offsetSize);
            p2 = x_Math.Translate.PointNew(p1, weldSystem.AxisOY, -offsetSize);
            lines.Add(x_New.Line(p1, p2));

            //-----------
            Solid solid = part.GetSolid();

            // The lines are tried in order, and the first one that gives a consistent wall
            // produces the result. A line whose hit count on the solid is zero or odd is skipped.
            foreach (Line l in lines)
            {
                // vr points from the probe point out to this line. It stands in for the side's
                // outward direction until the face-to-face direction replaces it.
                Point pr = Projection.PointToLine(wm, l);
                Vector vr = x_New.Vector(wm, pr); //up dir

                ArrayList intersection = x_Math.Intersection.SolidAndLine(solid, l, pr);
                if (intersection.Count == 0)
                {
                    continue;
                }
                if (intersection.Count % 2 != 0)
                {
                    continue;
                }

                //recalc 
                Line stepLine = x_Math.Translate.LineNew(l, vr, 1);
                Line stepLine2 = x_Math.Translate.LineNew(l, weldSystem.AxisOX, 1);

                //second intersection
                ArrayList intersection2 = x_Math.Intersection.SolidAndLine(solid, stepLine, stepLine.Origin);
                ArrayList intersection3 = x_Math.Intersection.SolidAndLine(solid, stepLine2, stepLine2.Origin);


                //third intersection
                Point pi1 = x_Algorithm.PointList.NearestPoint(intersection, pr);
                Point pi2 = x_Algorithm.PointList.NearestPoint(intersection2, pr);
                Point pi3 = x_Algorithm.PointList.NearestPoint(intersection3, pr);


                if(pi1 == null || pi2 == null || pi3 == null)
                {
                    continue;
                }

                Vector v1 = x_New.Vector(pi1, pi2);
                Vector v2 = x_New.Vector(pi1, pi3);
                Vector v3 = v1.Cross(v2);
                GeometricPlane wp = x_New.GeometricPlane(wm, v3);

                Line lineOffset = x_Math.Translate.LineNew(l, vr, offsetCenter);
                Point lpr = Projection.PointToLine(wm, lineOffset);
                ArrayList intersection4 = x_Math.Intersection.SolidAndLine(solid, lineOffset, lpr);
                if (intersection4.Count == 0)
                {
                    continue;
                }
                // On the first line, upPoint is the hit picked near wp with 15 as the search
                // distance, and a second call given upPoint returns upPoint0, the point used for
                // the opposite face. The same is done on the outer line for lowPoint and
                // lowPoint0, and any missing point drops this candidate line.
                Point upPoint = x_Algorithm.PointList.NearestPointToPlane(intersection, wp, offsetFace);
                if (upPoint == null)
                {
                    continue;
                }
                Point upPoint0 = x_Algorithm.PointList.NearestPointToPlane(intersection, wp, upPoint);
                if (upPoint0 == null)
                {
                    continue;
                }

                Point lowPoint = x_Algorithm.PointList.NearestPointToPlane(intersection4, wp, offsetFace);
                if (lowPoint == null)
                {
                    continue;
                }
                Point lowPoint0 = x_Algorithm.PointList.NearestPointToPlane(intersection4, wp, lowPoint);
                if (lowPoint0 == null)
                {
                    continue;
                }
                // A face pair more than 30 apart on either line rejects the candidate.
                if (Distance.PointToPoint(upPoint, upPoint0) > offsetThisc)
                {
                    continue;
                }
                if (Distance.PointToPoint(lowPoint, lowPoint0) > offsetThisc)
                {
                    continue;
                }
                SideLines result = new SideLines();

                // Thickness is the face-to-face distance on the first line. vr is recomputed to
                // point from upPoint0 to upPoint, so Above lies 3 beyond upPoint's face and Below
                // lies 3 beyond upPoint0's face.
                result.Thickness = Distance.PointToPoint(upPoint, upPoint0);
                vr = x_New.Vector(upPoint0, upPoint);

                result.AboveEdge = x_New.Line(upPoint, lowPoint);
                result.Above = x_Math.Translate.LineNew(result.AboveEdge, vr, offsetStep);
                // Every line's origin is reset to the foot of the probe point on it, so that
                // WeldSideLine's nearest-hit searches start level with the weld.
                result.AboveEdge.Origin = Projection.PointToLine(wm, result.AboveEdge);
                result.Above.Origin = Projection.PointToLine(wm, result.Above);

                result.BelowEdge = x_New.Line(upPoint0, lowPoint0);
                result.Below = x_Math.Translate.LineNew(result.BelowEdge, vr, -offsetStep);
                result.BelowEdge.Origin = Projection.PointToLine(wm, result.BelowEdge);
                result.Below.Origin = Projection.PointToLine(wm, result.Below);

                // Middle runs halfway between the two faces, parallel to the outer lines.
                result.Middle = x_New.Line(x_Math.Middel.Point(upPoint,upPoint0), result.Above.Direction);
                result.Middle.Origin = Projection.PointToLine(wm, result.Middle);

                // This plane passes through the probe point with its normal toward the probe line.
                // Both edge lines are projected into it.
                GeometricPlane plane = x_New.GeometricPlane(wm, x_New.Vector(wm, pr));

                //u bean
                if (profType == x_Profile.Type.U_beam ||
                    profType == x_Profile.Type.I_beam)
                {
                    Line lineOffset2 = x_Math.Translate.LineNew(l, weldSystem.AxisOX, offsetCenter);
                    Point pbb = GetBackPoint(solid, lineOffset2, wm);
                    if(pbb != null)
                    {
                        fld_edge2 = x_New.Line(upPoint0, pbb);
                        x_Math.Projection.Line(fld_edge2, plane);
                    }
                }
                //I beam
                if(profType == x_Profile.Type.I_beam)
                {
                    double partLength = Distance.PointToPoint(w1, w2);
                    Line middleLine = x_Math.Translate.LineNew(l, weldSystem.AxisOX, -partLength * 0.5);
                    Line middleLineEnd = x_Math.Translate.LineNew(middleLine, weldSystem.AxisOX, -offsetCenter);

                    Point pbm_0 = GetBackPoint(solid, middleLine, wm);
                    Point pbm_1 = GetBackPoint(solid, middleLineEnd, wm);

                    if(pbm_0 != null && pbm_1 != null)
                    {
                        fld_edge3 = x_New.Line(pbm_0, pbm_1);
                        x_Math.Projection.Line(fld_edge3, plane);
                    }
                }

                // Success sets the flag that makes Constructor run CheckWeldLength. Only Default
                // clears it.
                fld_checkLength = true;
                return result;
            }

         


            // No candidate line gave a consistent wall, so null is returned and WeldSideLine
            // returns null for this part.
            return null;
        }

        //=========================
        Point GetBackPoint(Solid solid, Line line, Point wm)
        {
            // Intersects the line with the solid and finds the hit nearest the foot of the probe
            // point. It then returns what NearestPoint gives when that first hit is passed in as
            // well. It returns null when the line misses the solid.
            Point pm = Projection.PointToLine(wm, line);
            ArrayList intersection = x_Math.Intersection.SolidAndLine(solid, line, pm);
            if(intersection.Count == 0)
            {
                return null;
            }
            Point pb0 = x_Algorithm.PointList.NearestPoint(intersection, pm);
            if(pb0 == null) {
                return null;
            }
            return x_Algorithm.PointList.NearestPoint(intersection, pm, pb0);
        }

        //=========================
        bool SimplConnection(SideLines lines, BaseWeld weldRef,
            Point p1, Point p2)
        {
            // Recognises three layouts from one part's lines alone and writes the symbols
            // directly. The first is a corner, where the outer and face lines all hit (T_conn).
            // The second is a butt, where only the middle line hits (Butt). The third is a part
            // whose probes all miss part2 (T_conn). It returns false for null lines and for any
            // other pattern.
            if(lines == null)
            {
                return false;
            }

            Vector vw = x_New.Vector(p1, p2);
            Point wm = x_Math.Middel.Point(p1, p2);

            //part corner
            if (lines.PA_0 != null && lines.PB_0 != null &&
                lines.PA_corner != null && lines.PB_corner != null)
            {
                // vpa follows part2 along PA_1→PA_0, and vpb crosses the thickness from PB_0 to
                // PA_0. Both are made unit vectors so that their sum bisects the angle between
                // them.
                Vector vpa = x_New.Vector(lines.PA_1, lines.PA_0);
                Vector vpb = x_New.Vector(lines.PB_0, lines.PA_0);
                vpa.Normalize();
                vpb.Normalize();

                if (weldRef.SizeAbove > 0 &&
                    weldRef.TypeAbove != BaseWeld.WeldTypeEnum.WELD_TYPE_NONE)
                {
                    fld_w1.Dir1 = x_New.Vector(vpa);
                    fld_w1.Dir2 = x_New.Vector(vpb);
                    // The above weld lies on the line through PA_corner parallel to the weld. Its
                    // ends are the feet of p1 and p2 on that line, and DirOut bisects the two
                    // legs.
                    Line lw = x_New.Line(lines.PA_corner, vw);

                    fld_w1.StartPoint = Projection.PointToLine(p1, lw);
                    fld_w1.EndPoint = Projection.PointToLine(p2, lw);

                    fld_w1.MiddlePoint = x_Math.Middel.Point(fld_w1.StartPoint, fld_w1.EndPoint);
                    fld_w1.DirOut = x_Math.Vector.Summ(fld_w1.Dir1, fld_w1.Dir2);
                    fld_w1.PartPos = x_Weld.RelativePosition.T_conn;
                }

                if (weldRef.SizeBelow > 0 &&
                    weldRef.TypeBelow != BaseWeld.WeldTypeEnum.WELD_TYPE_NONE)
                {
                    // The below side reuses vpa but reverses vpb, so its across leg points away
                    // from the above face. Its line passes through PB_corner.
                    fld_w2.Dir1 = x_New.Vector(vpa);
                    fld_w2.Dir2 = x_Math.Opposite.VectorNew(vpb);
                    Line lw = x_New.Line(lines.PB_corner, vw);

                    fld_w2.StartPoint = Projection.PointToLine(p1, lw);
                    fld_w2.EndPoint = Projection.PointToLine(p2, lw);

                    fld_w2.MiddlePoint = x_Math.Middel.Point(fld_w2.StartPoint, fld_w2.EndPoint);
                    fld_w2.DirOut = x_Math.Vector.Summ(fld_w2.Dir1, fld_w2.Dir2);
                    fld_w2.PartPos = x_Weld.RelativePosition.T_conn;
                }

                return true;
            }

            // Only the middle line met part2, so this is treated as a butt. The above weld keeps
            // p1 and p2, its legs run along ±Above.Direction, and DirOut points from the foot on
            // the below face toward the weld's middle.
            if(lines.PA_0 == null &&
               lines.PB_0 == null &&
               lines.PM != null)
            {
                Point ppm =  Projection.PointToLine(wm, lines.BelowEdge);

                //size above
                if (weldRef.SizeAbove > 0 &&
                    weldRef.TypeAbove != BaseWeld.WeldTypeEnum.WELD_TYPE_NONE)
                {
                    fld_w1.StartPoint = x_New.Point(p1);
                    fld_w1.EndPoint = x_New.Point(p2);
                    fld_w1.MiddlePoint = x_New.Point(wm);

                    fld_w1.Dir1 = x_New.Vector(lines.Above.Direction);
                    fld_w1.Dir2 = x_Math.Opposite.VectorNew(fld_w1.Dir1);

                    fld_w1.DirOut = x_New.Vector(ppm, wm);

                    fld_w1.Dir1.Normalize();
                    fld_w1.Dir2.Normalize();
                    fld_w1.DirOut.Normalize();
                    fld_w1.PartPos = x_Weld.RelativePosition.Butt;
                }

                // The below weld is moved onto the line through that foot point, parallel to the
                // weld, and its DirOut points the other way.
                Line l =  x_New.Line(ppm, vw);

                //size below
                if (weldRef.SizeBelow > 0 &&
                    weldRef.TypeBelow != BaseWeld.WeldTypeEnum.WELD_TYPE_NONE)
                {
                    fld_w2.StartPoint =  Projection.PointToLine(p1, l);
                    fld_w2.EndPoint =  Projection.PointToLine(p2, l);

                    fld_w2.MiddlePoint =  x_Math.Middel.Point(fld_w2.StartPoint, fld_w2.EndPoint);

                    fld_w2.Dir1 =  x_New.Vector(lines.Below.Direction);
                    fld_w2.Dir2 =  x_Math.Opposite.VectorNew(fld_w2.Dir1);

                    fld_w2.DirOut = x_New.Vector(wm, ppm);

                    fld_w2.Dir1.Normalize();
                    fld_w2.Dir2.Normalize();
                    fld_w2.DirOut.Normalize();

                    fld_w2.PartPos = x_Weld.RelativePosition.Butt;
                }
                return true;
            }

            // No probe of this part hit part2. fld_checkedPart is this same part here, so the
            // plane normal to the weld at its middle cuts the part's own section. Its centre of
            // gravity, projected onto Above, sets vH from p1's foot toward it, and vd runs from
            // the Below origin to the Above origin.
            if(fld_checkedPart != null &&
                lines.P_Cros_0 == null &&
                lines.P_Cros_1 == null &&
                lines.PM == null &&
                lines.PA_0 == null &&
                lines.PB_0 == null)
            {

                GeometricPlane wp = new GeometricPlane(wm, vw);

                ArrayList cut = x_Math.Intersection.SolidAndPlaneArray(fld_checkedPart.GetSolid(), wp);
                Point up = Projection.PointToLine(p1, lines.Above);
                Point low = x_Algorithm.PointList.PointListCOG(cut);
                low = Projection.PointToLine(low, lines.Above);

                Vector vd = x_New.Vector(lines.Below.Origin, lines.Above.Origin);
                Vector vH = x_New.Vector(up, low);

                //size above
                if (weldRef.SizeAbove > 0 &&
                    weldRef.TypeAbove != BaseWeld.WeldTypeEnum.WELD_TYPE_NONE)
                {

                    // The above weld keeps p1 and p2. Its legs are vd and vH as unit vectors, and
                    // DirOut is their sum.
                    fld_w1.StartPoint = x_New.Point(p1);
                    fld_w1.EndPoint = x_New.Point(p2);

                    fld_w1.MiddlePoint =  x_Math.Middel.Point(fld_w1.StartPoint, fld_w1.EndPoint);
                    fld_w1.Dir1 = x_New.Vector(vd);
                    fld_w1.Dir2 = x_New.Vector(vH);
                    fld_w1.Dir1.Normalize();
                    fld_w1.Dir2.Normalize();

                    fld_w1.DirOut = x_Math.Vector.Summ(fld_w1.Dir1, fld_w1.Dir2);

                    fld_w1.PartPos = x_Weld.RelativePosition.T_conn;
                }

                //size below
                if (weldRef.SizeBelow > 0 &&
                    weldRef.TypeBelow != BaseWeld.WeldTypeEnum.WELD_TYPE_NONE)
                {
                    // The below weld is the above weld shifted by the thickness against vd, for
                    // example 10 toward the Below side for a 10 thick part, and its first leg is
                    // reversed.
                    fld_w2.StartPoint = x_Math.Translate.PointNew(p1, vd, -lines.Thickness);
                    fld_w2.EndPoint = x_Math.Translate.PointNew(p2, vd, -lines.Thickness);

                    fld_w2.MiddlePoint = x_Math.Middel.Point(fld_w2.StartPoint, fld_w2.EndPoint);
                    fld_w2.Dir1 = x_Math.Opposite.VectorNew(vd);
                    fld_w2.Dir2 = x_New.Vector(vH);

                    fld_w2.Dir1.Normalize();
                    fld_w2.Dir2.Normalize();

                    fld_w2.DirOut = x_Math.Vector.Summ(fld_w2.Dir1, fld_w2.Dir2);

                    fld_w2.PartPos = x_Weld.RelativePosition.T_conn;

                }
                return true;
            }

            return false;
        }

        //===============================
        bool Connection_Half_T(Part part1, Part part2,
            SideLines lines1, SideLines lines2, BaseWeld weldRef, 
            Point p1, Point p2)
        {
            // Accepts when part2's lines show a middle hit and at least one outer hit, when
            // neither part has a second crossing hit, and when the parts' middle lines are at
            // least 80 degrees apart. The point of part1's section nearest the weld must also lie
            // within 0.5 of one of part2's face lines. The symbols are then placed on part2's
            // faces.
            if(lines1 == null) { return false; }
            if(lines2 == null) { return false; }
            if(lines2.PM == null) {return false; }

            if (lines1.P_Cros_1 != null) { return false; }
            if (lines2.P_Cros_1 != null) { return false; }

            if (lines2.PA_0 == null && lines2.PB_0 == null)
            {
                return false;
            }

            // Angle_90 is turned from radians into degrees, so middle lines at, for example, 30
            // degrees to each other reject the layout.
            if(x_Math.Vector.Angle_90(lines1.Middle.Direction, lines2.Middle.Direction) 
                * 180 / Math.PI < 80)
            {
                return false;
            }

            Vector vw = x_New.Vector(p1, p2);
            Point wm = x_Math.Middel.Point(p1, p2);

            //intersect
            LineSegment interLine = Intersection.LineToLine(lines1.Middle, lines2.Middle);

            //intersect plane
            GeometricPlane plateC = new GeometricPlane();
            // The cut plane is normal to the weld and passes through the foot, on part2's middle
            // line, of the point where the two middle lines come closest. The weld's middle point
            // is projected into this plane.
            plateC.Origin = Projection.PointToLine(interLine.Point1, lines2.Middle);
            plateC.Normal = x_New.Vector(p1, p2);

            //projection point
            wm = Projection.PointToPlane(wm, plateC);

            //get intersection points

            ArrayList interP1 = x_Math.Intersection.SolidAndPlaneArray(part1.GetSolid(), plateC);

            //get point
            Point p0 = x_Algorithm.PointList.NearestPoint(interP1, wm,
                lines1.Thickness + lines2.Thickness);

            //check point
            if(p0 == null) { return false; }

            //check point
            double distAbove = Distance.PointToLine(p0, lines2.AboveEdge);
            // p0 is the section point of part1 nearest the weld's middle, searched within both
            // thicknesses added together, for example 10 + 8 = 18. It must lie within 0.5 of
            // part2's above face or below face.
            double distBelow = Distance.PointToLine(p0, lines2.BelowEdge);
            if(distAbove > 0.5  && distBelow > 0.5) { return false; }


            //near points
            interP1 = x_Algorithm.PointList.NearestPointList(interP1,
                wm, lines1.Thickness + lines2.Thickness);


            //get vectors
            bool isMiter = true;

            // vDir2 runs from part2's below face to its above face. vDir1 follows the above outer
            // hit pair when it exists and the below pair otherwise. isMiter is true only in the
            // below-pair case.
            Vector vDir2 = x_New.Vector(lines2.BelowEdge.Origin, lines2.AboveEdge.Origin);
            Vector vDir1;
            if(lines2.PA_0 != null)
            {
                vDir1 = x_New.Vector(lines2.PA_1, lines2.PA_0);
                isMiter = false;
            }
            else
            {
                vDir1 = x_New.Vector(lines2.PB_1, lines2.PB_0);
                isMiter = true;
            }

            // pp1 anchors both symbols. It is the above outer hit, or the below one when that is
            // missing, and each side's line passes through its foot on that side's face line.
            Point pp1 = lines2.PA_0;
            if(pp1 == null)
            {
                pp1 = lines2.PB_0;
            }

            //size above
            if (weldRef.SizeAbove > 0 &&
                weldRef.TypeAbove != BaseWeld.WeldTypeEnum.WELD_TYPE_NONE)
            {
                Line lw = new Line(
                    Projection.PointToLine(pp1, lines2.AboveEdge), vw);
                fld_w1.StartPoint = Projection.PointToLine(p1, lw);
                fld_w1.EndPoint = Projection.PointToLine(p2, lw);
                fld_w1.MiddlePoint = x_Math.Middel.Point(fld_w1.StartPoint, fld_w1.EndPoint);

                fld_w1.Dir1 = x_New.Vector(vDir2);
                fld_w1.Dir2 = x_New.Vector(vDir1);

                // Groove types (V, K, W, X) reverse the across leg. They also reverse the along
                // leg when more than two of part1's section points lie within the summed thickness
                // of the weld's middle.
                if(fld_typeAbowe == Type.V ||
                    fld_typeAbowe == Type.K ||
                    fld_typeAbowe == Type.W ||
                    fld_typeAbowe == Type.X)
                {
                    x_Math.Opposite.Vector(fld_w1.Dir1);
                    if (interP1.Count > 2)
                    {
                        x_Math.Opposite.Vector(fld_w1.Dir2);
                    }
                }

                fld_w1.Dir1.Normalize();
                fld_w1.Dir2.Normalize();
                fld_w1.DirOut = x_Math.Vector.Summ(fld_w1.Dir1, fld_w1.Dir2);

                fld_w1.PartPos = x_Weld.RelativePosition.T_conn;


                // When only the below outer line hit, the above symbol is rewritten as a butt: its
                // legs are ±vDir1 and its DirOut runs along vDir2.
                if (isMiter)
                {
                    fld_w1.Dir1 = x_New.Vector(vDir1);
                    fld_w1.Dir2 = x_Math.Opposite.VectorNew(fld_w1.Dir1);
                    fld_w1.DirOut = x_New.Vector(vDir2);

                    fld_w1.Dir1.Normalize();
                    fld_w1.Dir2.Normalize();
                    fld_w1.DirOut.Normalize();

                    fld_w1.PartPos = x_Weld.RelativePosition.Butt;
                }
            }

            //size below
            if (weldRef.SizeBelow > 0 &&
                weldRef.TypeBelow != BaseWeld.WeldTypeEnum.WELD_TYPE_NONE)
            {
                // The below side mirrors the above side. vDir2 is reversed, the same groove flips
                // apply, and the symbol is rewritten as a butt when the above outer line did hit.
                Line lw = new Line(
                    Projection.PointToLine(pp1, lines2.BelowEdge), vw);
                fld_w2.StartPoint = Projection.PointToLine(p1, lw);
                fld_w2.EndPoint = Projection.PointToLine(p2, lw);
                fld_w2.MiddlePoint = x_Math.Middel.Point(fld_w2.StartPoint, fld_w2.EndPoint);

                fld_w2.Dir1 = x_Math.Opposite.VectorNew(vDir2);
                fld_w2.Dir2 = x_New.Vector(vDir1);

                if (fld_typeBelow == Type.V ||
                    fld_typeBelow == Type.K||
                    fld_typeBelow == Type.W ||
                    fld_typeBelow == Type.X)
                {
                    x_Math.Opposite.Vector(fld_w2.Dir1);
                    if (interP1.Count > 2)
                    {
                        x_Math.Opposite.Vector(fld_w2.Dir2);
                    }
                }

                fld_w2.Dir1.Normalize();
                fld_w2.Dir2.Normalize();
                fld_w2.DirOut = x_Math.Vector.Summ(fld_w2.Dir1, fld_w2.Dir2);

                fld_w2.PartPos = x_Weld.RelativePosition.T_conn;

                if (!isMiter)
                {
                    fld_w2.Dir1 = x_New.Vector(vDir1);
                    fld_w2.Dir2 = x_Math.Opposite.VectorNew(fld_w2.Dir1);
                    fld_w2.DirOut = x_Math.Opposite.VectorNew(vDir2);

                    fld_w2.Dir1.Normalize();
                    fld_w2.Dir2.Normalize();
                    fld_w2.DirOut.Normalize();

                    fld_w2.PartPos = x_Weld.RelativePosition.Butt;
                }
            }

            return true;
        }

        //================================
        bool Connection_ConerToConer(Part part1, Part part2,
            SideLines lines1, SideLines lines2, BaseWeld weldRef, 
            Point p1, Point p2)
        {
            // Handles corner-to-corner joints. It needs a first crossing hit on either part, no
            // second crossing hit on either part, and an outer hit on each part. Both parts are
            // cut by the plane normal to the weld at its three-quarter point, and each section
            // must give two points no farther apart than twice that part's thickness. The lines
            // through the two pairs must then meet within 1 of one of the four points.
            if (lines1 == null) { return false; }
            if (lines2 == null) { return false; }

            if (lines1.P_Cros_0 == null && lines2.P_Cros_0 == null) { return false; }
            if (lines1.P_Cros_1 != null) { return false; }
            if (lines2.P_Cros_1 != null) { return false; }

            if (lines1.PA_0 == null && lines1.PB_0 == null) { return false; }
            if (lines2.PA_0 == null && lines2.PB_0 == null) { return false; }

            Vector vw = x_New.Vector(p1, p2);
            Point wm1 = x_Math.Middel.Point(p1, p2);
            // With p1 at 0 and p2 at 400, the cut plane sits at 300.
            x_Math.Translate.Point(wm1, vw, 0.25 * Distance.PointToPoint(p1, p2));

            GeometricPlane wp = new GeometricPlane(wm1, vw);

            //intersect plate
            ArrayList inter_1 = IntersectSolid(part1, wp, lines1);
            ArrayList inter_2 = IntersectSolid(part2, wp, lines2);

            //first point
            double offset_1 = lines1.Thickness * 2;
            double offset_2 = lines2.Thickness * 2;

            // The nearest section point is searched within twice the thickness, for example 20 for
            // a 10 thick part, and then the next point after it. A pair farther apart than that
            // rejects the layout.
            Point inter_1_0 = x_Algorithm.PointList.NearestPoint(inter_1, wm1, offset_1);
            if (inter_1_0 == null) { return false; }

            Point inter_1_1 = x_Algorithm.PointList.NearestPoint(inter_1, wm1, inter_1_0);
            if (inter_1_1 == null) { return false; }
            if (Distance.PointToPoint(inter_1_0, inter_1_1) > offset_1) { return false; }

            Point inter_2_0 = x_Algorithm.PointList.NearestPoint(inter_2, wm1, offset_2);
            if (inter_2_0 == null) { return false; }

            Point inter_2_1 = x_Algorithm.PointList.NearestPoint(inter_2, wm1, inter_2_0);
            if (inter_2_1 == null) { return false; }
            if (Distance.PointToPoint(inter_2_0, inter_2_1) > offset_2) { return false; }

            //intersection
            Line line_1 = x_New.Line(inter_1_0, inter_1_1);
            Line line_2 = x_New.Line(inter_2_0, inter_2_1);
            // LineToLine returns null for parallel lines, and that rejects the layout.
            LineSegment interLine = Intersection.LineToLine(line_1, line_2);
            if (interLine == null) { return false; }

            Point inter_0 = interLine.Point1;
            // The closest point between the two pair lines must fall within 1 of at least one of
            // the four section points.
            if (Distance.PointToPoint(inter_0, inter_1_0) > 1 && 
                Distance.PointToPoint(inter_0, inter_1_1) > 1 &&
                Distance.PointToPoint(inter_0, inter_2_0) > 1 &&
                Distance.PointToPoint(inter_0, inter_2_1) > 1)
            {
                return false;
            }

            //calc cog
            Point pcog_1 = x_Algorithm.PointList.PointListCOG(inter_1);
            Point pcog_2 = x_Algorithm.PointList.PointListCOG(inter_2);

            //projection to middle lines
            Point pm1 = Projection.PointToLine(wm1, lines1.Middle);
            // Each section's centre of gravity and the weld point are projected onto the part's
            // middle line. vcog then points from the weld's foot toward the part's body, and the
            // legs run along or against it.
            Point pm2 = Projection.PointToLine(wm1, lines2.Middle);
            pcog_1 = Projection.PointToLine(pcog_1, lines1.Middle);
            pcog_2= Projection.PointToLine(pcog_2, lines2.Middle);

            Vector vcog_1 = x_New.Vector(pm1, pcog_1);
            Vector vcog_2 = x_New.Vector(pm2, pcog_2);


            // From each pair, the point nearer the other part's centre of gravity is taken as that
            // part's up point.
            Point p1_up = inter_1_0;
            Point p2_up = inter_2_0;

            if (Distance.PointToPoint(inter_1_1, pcog_2) < 
                Distance.PointToPoint(inter_1_0, pcog_2))
            {
                p1_up = inter_1_1;
            }

            if (Distance.PointToPoint(inter_2_1, pcog_1) <
                Distance.PointToPoint(inter_2_0, pcog_1))
            {
                p2_up = inter_2_1;
            }

            //check angle
            double dist0 = Distance.PointToPoint(inter_1_0, inter_1_1);
            // If part2's up point lies on the segment between part1's two points, the two
            // distances add up to the segment length within 1 (for example 10 = 4 + 6), and the up
            // points are swapped.
            double dist_1 = Distance.PointToPoint(p2_up, inter_1_0) +
                Distance.PointToPoint(p2_up, inter_1_1);
            if (Math.Abs(dist0 - dist_1) < 1)
            {
                Point pt = p1_up;
                p1_up = p2_up;
                p2_up = pt;
            }

            //size above
            if (weldRef.SizeAbove > 0 &&
                weldRef.TypeAbove != BaseWeld.WeldTypeEnum.WELD_TYPE_NONE)
            {
                // The above weld runs through p1_up, with both legs pointing away from the bodies
                // of the parts.
                Line lw = new Line(p1_up, vw);
                fld_w1.StartPoint = Projection.PointToLine(p1, lw);
                fld_w1.EndPoint = Projection.PointToLine(p2, lw);
                fld_w1.MiddlePoint = x_Math.Middel.Point(fld_w1.StartPoint, fld_w1.EndPoint);

                fld_w1.Dir1 = x_Math.Opposite.VectorNew(vcog_1);
                fld_w1.Dir2 = x_Math.Opposite.VectorNew(vcog_2);

                fld_w1.Dir1.Normalize();
                fld_w1.Dir2.Normalize();
                fld_w1.DirOut = x_Math.Vector.Summ(fld_w1.Dir1, fld_w1.Dir2);

                fld_w1.PartPos = x_Weld.RelativePosition.T_conn;
            }

            //size below
            if (weldRef.SizeBelow > 0 &&
                weldRef.TypeBelow != BaseWeld.WeldTypeEnum.WELD_TYPE_NONE)
            {
                Line lw = new Line(p2_up, vw);

                fld_w2.StartPoint = Projection.PointToLine(p1, lw);
                fld_w2.EndPoint = Projection.PointToLine(p2, lw);
                fld_w2.MiddlePoint = x_Math.Middel.Point(fld_w2.StartPoint, fld_w2.EndPoint);


                // The below weld runs through p2_up, with both legs pointing toward the bodies,
                // the opposite of the above legs.
                fld_w2.Dir1 = x_New.Vector(vcog_1);
                fld_w2.Dir2 = x_New.Vector(vcog_2);

                fld_w2.Dir1.Normalize();
                fld_w2.Dir2.Normalize();
                fld_w2.DirOut = x_Math.Vector.Summ(fld_w2.Dir1, fld_w2.Dir2);

                fld_w2.PartPos = x_Weld.RelativePosition.T_conn;
            }


            return true;
        }

        //==========================================
        ArrayList IntersectSolid(Part part, GeometricPlane plane, SideLines lines)
        {
            // Cuts the part with the plane. For round and square tubes, each cut point is replaced
            // by its feet on both face lines, so the list doubles; for example, 8 cut points
            // become 16.
            ArrayList results = x_Math.Intersection.SolidAndPlaneArray(part.GetSolid(), plane);

            x_Profile.Type type = x_Profile.GetProfileType(part);
            switch (type)
            {
                case x_Profile.Type.Round_tube:
                case x_Profile.Type.Square_tube:
                    ArrayList projected = new ArrayList();
                    foreach (Point p in results)
                    {
                        projected.Add(Projection.PointToLine(p, lines.AboveEdge));
                        projected.Add(Projection.PointToLine(p, lines.BelowEdge));
                    }
                    results = projected;
                    break;
            }
            return results;
        }

        //===========================
        void Default(Part part1, Part part2,
            BaseWeld weldRef, Point p1, Point p2)
        {
            // Handles layouts that no test recognised. It turns the length check off, then fires
            // four long segments, running from 5 to 50000 out from the weld's middle, along both
            // diagonals of the cross axes in both senses. A direction is kept when both solids
            // give even hit counts that stay the same under a small shift. The number of kept
            // directions and whether the first two are parallel decide between a single T, one
            // direction per side, or a butt.
            fld_checkLength = false;
            fld_checkedPart = null;

            //weld system
            x_CoordinateSystem weldSystem = new x_CoordinateSystem(weldRef.GetCoordinateSystem());
            Vector v = x_New.Vector(p1, p2);
            // The frame is rebuilt the same way as in WeldSideLine_Part: X runs along p1→p2 and
            // the old X becomes Y.
            if (!x_Math.Vector.IsParallel(weldSystem.AxisOX, v))
            {
                weldSystem.AxisOY = x_New.Vector(weldSystem.AxisOX);
                weldSystem.AxisOX = x_New.Vector(p1, p2);
                weldSystem.AxisOZ = weldSystem.AxisOX.Cross(weldSystem.AxisOY);
            }

            //solids
            Solid solid1 = part1.GetSolid();
            Solid solid2 = part2.GetSolid();

            //directions lines
            weldSystem.AxisOY.Normalize(1);
            weldSystem.AxisOZ.Normalize(1);
            // With unit Y and Z, ndo2 and ndo3 are the two 45-degree diagonals. For example,
            // Y=(0,1,0) and Z=(0,0,1) give (0,1,1) and (0,1,−1).
            Vector ndo2 =  x_Math.Vector.Summ(weldSystem.AxisOY, weldSystem.AxisOZ);
            Vector ndo3 = x_Math.Vector.Summ(weldSystem.AxisOY, x_Math.Opposite.VectorNew(weldSystem.AxisOZ));

            //points
            Point wm = x_Math.Middel.Point(p1, p2);
            double offset = 5;
            double size = 50000;

            //lines for intersections
            List<LineSegment> lines = new List<LineSegment>();

            LineSegment ls = new LineSegment();
            ls.Point1 = x_Math.Translate.PointNew(wm, ndo2, offset);
            ls.Point2 = x_Math.Translate.PointNew(wm, ndo2, size);
            LineSegment les = new LineSegment();
            les.Point1 = x_Math.Translate.PointNew(wm, ndo2, -offset);
            les.Point2 = x_Math.Translate.PointNew(wm, ndo2, -size);

            LineSegment ls2 = new LineSegment();
            ls2.Point1 = x_Math.Translate.PointNew(wm, ndo3, offset);
            ls2.Point2 = x_Math.Translate.PointNew(wm, ndo3, size);
            LineSegment les2 = new LineSegment();
            les2.Point1 = x_Math.Translate.PointNew(wm, ndo3, -offset);
            les2.Point2 = x_Math.Translate.PointNew(wm, ndo3, -size);

            lines.Add(ls);
            lines.Add(les);
            lines.Add(ls2);
            lines.Add(les2);


            //intersect and tmp_dir
            List<Vector> lineTmpDir = new List<Vector>();
            foreach (LineSegment l in lines)
            {

                // Each segment, and a copy shifted 1 sideways and 1 along the weld, is intersected
                // with both solids. Any count that changes under the shift, or any odd count,
                // drops the direction. A segment that misses both solids gives zero hits
                // everywhere and is kept.
                ArrayList inter1 = solid1.Intersect(l.Point1, l.Point2);
                ArrayList inter2 = solid2.Intersect(l.Point1, l.Point2);

                Vector v1 = weldSystem.AxisOX.Cross(l.GetDirectionVector());
                LineSegment plu = x_Math.Translate.SegmentNew(l, v1, 1);
                plu = x_Math.Translate.SegmentNew(plu, weldSystem.AxisOX, 1);

                ArrayList inter3 = solid1.Intersect(plu.Point1, plu.Point2);
                ArrayList inter4 = solid2.Intersect(plu.Point1, plu.Point2);

                if(inter1.Count != inter3.Count) { continue;  }
                if(inter2.Count != inter4.Count) { continue; }

                if (inter1.Count % 2 != 0) { continue; }
                if (inter2.Count % 2 != 0) { continue; }

                lineTmpDir.Add(x_New.Vector(l.Point1,l.Point2));
            }

            // If no direction passes, the +ndo2 diagonal is used, so at least one direction always
            // exists.
            if(lineTmpDir.Count == 0)
            {
                lineTmpDir.Add(ndo2);
            }

            //size above
            fld_w1.StartPoint = x_New.Point(p1);
            fld_w1.EndPoint = x_New.Point(p2);
            fld_w1.MiddlePoint = x_Math.Middel.Point(fld_w1.StartPoint, fld_w1.EndPoint);

            // With a single direction, w1 becomes a T. DirOut runs along that direction, and the
            // legs are its projections onto the planes normal to Y and Z.
            if(lineTmpDir.Count == 1)
            {
                GeometricPlane plate1 =  x_New.GeometricPlane(fld_w1.MiddlePoint, weldSystem.AxisOY);
                GeometricPlane plate2 = x_New.GeometricPlane(fld_w1.MiddlePoint, weldSystem.AxisOZ);

                fld_w1.DirOut = x_New.Vector(lineTmpDir[0]);

                fld_w1.Dir1 = x_Math.Projection.VectorNew(fld_w1.DirOut, plate1);
                fld_w1.Dir2 = x_Math.Projection.VectorNew(fld_w1.DirOut, plate2);

                fld_w1.PartPos = x_Weld.RelativePosition.T_conn;
            }
            else if(x_Math.Vector.IsParallel(lineTmpDir[0],lineTmpDir[1]))
            {
                // When the first two directions are parallel, each side gets its own DirOut and
                // projected legs. PartPos is set only for a side that has a size and a type.
                if (weldRef.SizeAbove > 0 &&
                     weldRef.TypeAbove != BaseWeld.WeldTypeEnum.WELD_TYPE_NONE)
                {
                    fld_w1.PartPos = x_Weld.RelativePosition.T_conn;
                }
                if (weldRef.SizeBelow > 0 &&
                     weldRef.TypeBelow != BaseWeld.WeldTypeEnum.WELD_TYPE_NONE)
                {
                    fld_w2.PartPos = x_Weld.RelativePosition.T_conn;
                }

                fld_w1.DirOut = x_New.Vector(lineTmpDir[0]);
                fld_w2.DirOut = x_New.Vector(lineTmpDir[1]);

                GeometricPlane plate1 = x_New.GeometricPlane(fld_w1.MiddlePoint, weldSystem.AxisOY);
                GeometricPlane plate2 = x_New.GeometricPlane(fld_w1.MiddlePoint, weldSystem.AxisOZ);

                fld_w1.Dir1 = x_Math.Projection.VectorNew(fld_w1.DirOut, plate1);
                fld_w1.Dir2 = x_Math.Projection.VectorNew(fld_w1.DirOut, plate2);

                fld_w2.Dir1 = x_Math.Projection.VectorNew(fld_w2.DirOut, plate1);
                fld_w2.Dir2 = x_Math.Projection.VectorNew(fld_w2.DirOut, plate2);

                fld_w2.Dir1.Normalize();
                fld_w2.Dir2.Normalize();
                fld_w2.DirOut.Normalize();

                fld_w2.StartPoint = x_New.Point(p1);
                fld_w2.EndPoint = x_New.Point(p2);
                fld_w2.MiddlePoint = x_Math.Middel.Point(fld_w2.StartPoint, fld_w2.EndPoint);
            }
            else
            {
                // Otherwise w1 becomes a butt. DirOut is the sum of the first two directions, and
                // the legs are those directions projected onto the plane normal to DirOut.
                fld_w1.DirOut = x_Math.Vector.Summ(lineTmpDir[0], lineTmpDir[1]);

                GeometricPlane plateC = x_New.GeometricPlane(fld_w1.MiddlePoint, fld_w1.DirOut);

                fld_w1.Dir1 =  x_Math.Projection.VectorNew(lineTmpDir[0], plateC);
                fld_w1.Dir2 = x_Math.Projection.VectorNew(lineTmpDir[1], plateC);
                fld_w1.PartPos = x_Weld.RelativePosition.Butt;
            }

            // This final normalisation covers w1 in all three branches; w2 is normalised only
            // inside the parallel branch.
            fld_w1.Dir1.Normalize();
            fld_w1.Dir2.Normalize();
            fld_w1.DirOut.Normalize();
        }

        //=============================
        void CheckWeldLength()
        {
            //check point
            if (fld_w2.PartPos == x_Weld.RelativePosition.None)
            {
                // Clips the placed welds to the plane-cut solid of the checked part. w1 is clipped
                // along its own line, and w2 is clipped along fld_edge2. When fld_edge3 is still
                // valid, the below weld is instead split into w2 and w3 on the two edges. Nothing
                // is done when the below weld was never placed.
                return;
            }

            if (fld_checkedPart == null) { return; }
            Solid solidP = fld_checkedPart.GetSolid(Solid.SolidCreationTypeEnum.PLANECUTTED);

            //size above - start, end --> first profile line (hp)
            if (fld_w1.PartPos != x_Weld.RelativePosition.None)
            {
                // The segment is moved 0.1 along DirOut before it is intersected, and its own ends
                // are added to the hits. The new ends are the hit nearest the middle and the one
                // NearestPoint gives after it, projected back onto the original line. With no
                // hits, w1 is left as it was.
                LineSegment lineS = x_New.LineSegment(fld_w1.StartPoint, fld_w1.EndPoint);
                x_Math.Translate.Segment(lineS, fld_w1.DirOut, 0.1);
                ArrayList inter1 = solidP.Intersect(lineS.Point1, lineS.Point2);
                if (inter1.Count != 0)
                {
                    inter1.Add(lineS.Point1);
                    inter1.Add(lineS.Point2);

                    Point p1 = x_Algorithm.PointList.NearestPoint(inter1, fld_w1.MiddlePoint);
                    Point p2 = x_Algorithm.PointList.NearestPoint(inter1, fld_w1.MiddlePoint, p1);

                    Line lineP = x_New.Line(fld_w1.StartPoint, fld_w1.EndPoint);
                    fld_w1.StartPoint = Projection.PointToLine(p1, lineP);
                    fld_w1.EndPoint = Projection.PointToLine(p2, lineP);
                    fld_w1.MiddlePoint = x_Math.Middel.Point(fld_w1.StartPoint, fld_w1.EndPoint);
                }
            }

            // Clipping the below weld needs fld_edge2 and both below ends.
            if (fld_edge2 == null)
            {
                return;
            }
            if(fld_w2.StartPoint == null || fld_w2.EndPoint == null)
            {
                return;
            }

            LineSegment lineS2 = new LineSegment();
            // w2's ends are dropped onto fld_edge2 and moved 0.1 along DirOut. If the checked part
            // gives no hit, w2 is left untouched.
            lineS2.Point1 = Projection.PointToLine(fld_w2.StartPoint, fld_edge2);
            lineS2.Point2 = Projection.PointToLine(fld_w2.EndPoint, fld_edge2);
            x_Math.Translate.Segment(lineS2, fld_w2.DirOut, 0.1);

            ArrayList inter2 = solidP.Intersect(lineS2.Point1, lineS2.Point2);
            if (inter2.Count == 0) { return; }
            inter2.Add(lineS2.Point1);
            inter2.Add(lineS2.Point2);


            //size below - start, end --> second profile line (ln)
            if (fld_edge3 != null)
            {
                //check
                LineSegment lineS = new LineSegment(fld_w2.StartPoint, fld_w2.EndPoint);
                // fld_edge3 is kept only if the solid is found along w2 moved 15 along DirOut,
                // with 20% cut off each end. For example, a segment 400 long tests its middle 240.
                lineS = x_Math.Translate.SegmentNew(lineS, fld_w2.DirOut, 15);
                double value = Distance.PointToPoint(lineS.Point1, lineS.Point2);

                Vector v = x_New.Vector(lineS.Point1, lineS.Point2);
                lineS.Point1 = x_Math.Translate.PointNew(lineS.Point1, v, value * 0.2);
                lineS.Point2 = x_Math.Translate.PointNew(lineS.Point2, v, -value * 0.2);

                if (solidP.Intersect(lineS.Point1, lineS.Point2).Count == 0)
                {
                    fld_edge3 = null;
                }
            }
            if (fld_edge3 != null)
            {
                LineSegment lineS3 = new LineSegment();
                // The same projection is made onto fld_edge3, and no hit there leaves w2
                // untouched.
                lineS3.Point1 = Projection.PointToLine(fld_w2.StartPoint, fld_edge3);
                lineS3.Point2 = Projection.PointToLine(fld_w2.EndPoint, fld_edge3);
                x_Math.Translate.Segment(lineS3, fld_w2.DirOut,  0.1);

                ArrayList inter3 = solidP.Intersect(lineS3.Point1, lineS3.Point2);
                if (inter3.Count == 0) { return; }
                inter3.Add(lineS3.Point1);
                inter3.Add(lineS3.Point2);

                //without the above weld - the ends of the below weld
                Point start = fld_w1.StartPoint ?? fld_w2.StartPoint;
                Point end = fld_w1.EndPoint ?? fld_w2.EndPoint;

                // Start and end come from w1 when it has them, and from w2 otherwise. The hit list
                // whose nearest point is closer to start is used first, for w2, and the other list
                // is used for w3.
                Point h1 = x_Algorithm.PointList.NearestPoint(inter2, start);
                Point h2 = x_Algorithm.PointList.NearestPoint(inter3, start);

                ArrayList first = inter2;
                ArrayList second = inter3;
                if (Distance.PointToPoint(start, h1) >
                    Distance.PointToPoint(start, h2))
                {
                    first = inter3;
                    second = inter2;
                }

                // w2 takes the two points of the first list nearest start. w3 is filled from w2
                // and then given the two points of the second list nearest end, with its own
                // middle point.
                Point p1 = x_Algorithm.PointList.NearestPoint(first, start);
                Point p2 = x_Algorithm.PointList.NearestPoint(first, start, p1);
                fld_w2.StartPoint = x_New.Point(p1);
                fld_w2.EndPoint = x_New.Point(p2);
                fld_w2.MiddlePoint = x_Math.Middel.Point(fld_w2.StartPoint, fld_w2.EndPoint);


                p1 = x_Algorithm.PointList.NearestPoint(second, end);
                p2 = x_Algorithm.PointList.NearestPoint(second, end, p1);
                fld_w3.CopyFrom(fld_w2);
                fld_w3.StartPoint = x_New.Point(p1);
                fld_w3.EndPoint = x_New.Point(p2);
                fld_w3.MiddlePoint = x_Math.Middel.Point(fld_w3.StartPoint, fld_w3.EndPoint);

                return;
            }

            // Without fld_edge3, w2's new ends are the hits found from its middle toward each end,
            // projected onto fld_edge2.
            Vector vStart = x_New.Vector(fld_w2.StartPoint, fld_w2.EndPoint);
            Vector vEnd = x_New.Vector(fld_w2.EndPoint, fld_w2.StartPoint);
            Point p1h = x_Algorithm.PointList.NearestPoint(inter2, fld_w2.MiddlePoint, vStart);
            Point p2h = x_Algorithm.PointList.NearestPoint(inter2, fld_w2.MiddlePoint, vEnd);

            fld_w2.StartPoint = Projection.PointToLine(p1h, fld_edge2);
            fld_w2.EndPoint = Projection.PointToLine(p2h, fld_edge2);
            fld_w2.MiddlePoint = x_Math.Middel.Point(fld_w2.StartPoint, fld_w2.EndPoint);
        }

        //============================
        string PrefixByIndex(int index, BaseWeld weld, string mark, string size)
        {
            // Index 0 shows only the size. Index 1 shows mark plus size, so "L" and "5" give "L5".
            // Index 2 shows "Kf" plus the size. Index 3 shows the reference text, or the size when
            // the reference text is empty. Any other index gives an empty string.
            string dimensions = "";
            switch (index)
            {
                case 0:
                    dimensions = size;
                    break;
                case 1:
                    dimensions = mark + size;
                    break;
                case 2:
                    dimensions = "Kf" + size;
                    break;
                case 3:
                    if (weld.ReferenceText != "")
                    {
                        dimensions = weld.ReferenceText;
                    }
                    else
                    {
                        dimensions = size;
                    }
                    break;
            }



            return dimensions;
        }
        
        //==========================
        public void CalcNormalSite(BaseWeld weldRef, Assembly assembly)
        {
            // Picks the main part when it belongs to the given assembly, and otherwise the
            // secondary part without checking it. It returns early when neither w1 nor w2 has a
            // DirOut. When the picked part is a contour plate, all three symbols get the plate's Z
            // axis as NormalSite.
            Part part = weldRef.MainObject as Part;
            if (part.GetAssembly().Identifier.ID != assembly.Identifier.ID)
            {
                part = weldRef.SecondaryObject as Part;
            }

            Vector lineDir = fld_w1.DirOut;
            if (lineDir == null)
            {
                lineDir = fld_w2.DirOut;
            }
            if (lineDir == null)
            {
                return;
            }

            ContourPlate plate = part as ContourPlate;
            if (plate != null)
            {
                x_CoordinateSystem system = new x_CoordinateSystem(plate.GetCoordinateSystem());
                fld_w1.NormalSite =  x_New.Vector(system.AxisOZ);
                fld_w2.NormalSite =  x_New.Vector(system.AxisOZ);
                fld_w3.NormalSite = x_New.Vector(system.AxisOZ);
            }


        }


    }
}
