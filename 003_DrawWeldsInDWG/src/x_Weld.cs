/*
 * Holds one weld as start, end and middle points plus direction vectors, and draws its symbols
 * into a Tekla drawing view. A weld is built from settings, which fix its colours and text
 * attributes, or copied from another weld, and Transform moves its points and vectors by a matrix.
 * Compare orders welds by falling MiddlePoint Z. InsertTriangle draws the section sign at the weld
 * end. InsertLine_Visible and InsertLine_Invisible draw marks along the weld's XY projection, then
 * the mark text, with every symbol size taken from settings and multiplied by the view scale.
 */
using System;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Drawing;
using Line = Tekla.Structures.Drawing.Line;

namespace DrawWeldsInDWG
{
	//Класс Сварка
	//координаты начальной и конечной ТОЧЕК сварных швов
	class x_Weld
	{
		/// <summary>
		/// Null is an alias of None, so both are 0 and the default for a new weld; of these values
		/// only Butt changes how symbols are drawn here.
		/// </summary>
		public enum RelativePosition { None = 0, T_conn = 1, Butt = 2, Null = None }
		/// <summary>
		/// Shop is 0, so an unset weld counts as a shop weld; Site switches every drawing method to
		/// the SiteWeld settings and the cross-shaped symbols.
		/// </summary>
		public enum Place { Shop = 0, Site }

		public RelativePosition PartPos;
		public Place Site;

		public string Mark;
		/// <summary>
		/// The symbol anchor is whichever of StartPoint and EndPoint has the higher Z, the marks
		/// along the weld use only their X and Y, and TextPoint is where the mark text is placed.
		/// </summary>
		public Point TextPoint,StartPoint,EndPoint,MiddlePoint;
		/// <summary>
		/// Neither constructor sets these vectors, so they must be assigned before Transform or any
		/// drawing. DirOut is replaced by Dir2 when it has no XY part, and NormalSite may stay
		/// null.
		/// </summary>
		public Vector DirOut,Dir1,Dir2,NormalSite;

		/// <summary>
		/// Only the settings constructor sets this to true; when false, a shop weld gets a filled
		/// circle instead of a triangle, while site welds ignore it.
		/// </summary>
		public bool Triangle;

		public DrawingColors Color;
        public DrawingHatchColors HatchColor;

		/// <summary>
		/// Name of the text attribute set that InsertWeldText loads before overriding frame,
		/// arrowhead and alignment.
		/// </summary>
		public string TextAttr;

		/// <summary>
		/// Points, vectors, Mark and PartPos are left unset here and must be filled in by the
		/// caller; the line and hatch colours come from the same index, so they match.
		/// </summary>
		public x_Weld(x_Settings settings)
		{
			Triangle = true;
			Color = ColorByIndex(settings.ColorIndex);
            HatchColor = HatchColorByIndex(settings.ColorIndex);
			TextAttr = settings.TestAttr;
		}

		public x_Weld(x_Weld weld)
		{
			// All state comes from CopyFrom, so any field added to the class must also be added
			// there.
			CopyFrom(weld);
		}

		public void CopyFrom(x_Weld weld)
		{
			PartPos = weld.PartPos;
			Site = weld.Site;
			Mark = weld.Mark;
			Triangle = weld.Triangle;
			Color = weld.Color;
			HatchColor = weld.HatchColor;
			TextAttr = weld.TextAttr;

			StartPoint = x_New.Point(weld.StartPoint);
			EndPoint = x_New.Point(weld.EndPoint);
			MiddlePoint = x_New.Point(weld.MiddlePoint);
			DirOut = x_New.Vector(weld.DirOut);
			Dir1 = x_New.Vector(weld.Dir1);
			Dir2 = x_New.Vector(weld.Dir2);
			// Only NormalSite is null-checked; the other vectors and points of the source are
			// passed on unchecked, so they must be set.
			if (weld.NormalSite != null)
			{
				NormalSite = x_New.Vector(weld.NormalSite);
			}
		}

		/// <summary>
		/// Points go through the matrix itself and vectors through the x_Math helper; NormalSite is
		/// skipped when null, as in CopyFrom.
		/// </summary>
		public void Transform(Matrix matrix)
		{
			StartPoint = matrix.Transform(StartPoint);
			EndPoint = matrix.Transform(EndPoint);
			MiddlePoint = matrix.Transform(MiddlePoint);
			Dir1 = x_Math.Transform.VectorNew(Dir1,matrix);
			Dir2 = x_Math.Transform.VectorNew(Dir2,matrix);
			DirOut = x_Math.Transform.VectorNew(DirOut,matrix);
			if (NormalSite != null)
			{
				NormalSite = x_Math.Transform.VectorNew(NormalSite,matrix);
			}
		}

		/// <summary>
		/// Sorts higher welds first: for MiddlePoint Z of 100 and 50 it returns -1, so the weld at
		/// 100 comes before the one at 50; equal Z gives 0.
		/// </summary>
		public static int Compare(x_Weld w1,x_Weld w2)
		{
			if (w1.MiddlePoint.Z > w2.MiddlePoint.Z)
				return -1;
			else if (w1.MiddlePoint.Z < w2.MiddlePoint.Z)
				return 1;
			else 
				return 0;
		}

		public void InsertTriangle(x_View view,x_Settings settings)
		{
			// With the section sign switched off in settings nothing is drawn, whatever the weld
			// type.
			if (!settings.WeldSectionSing) return;

			if(Site == Place.Shop)
			{
				if(Triangle)
				{
					InsertTriangle_Shop(view,settings);
				}
				else
				{
					InsertCircle_Shop(view,settings);
				}
			}
			else
			{
				// Site welds always get the cross symbol, whatever Triangle holds.
				InsertTriangle_Site(view,settings);
			}
		}

		public void InsertCircle_Shop(x_View view,x_Settings settings)
		{
			Point pnt = StartPoint;

			// Picks the higher end; on equal Z the start point is kept.
			if (StartPoint.Z < EndPoint.Z) 
			{
				pnt = EndPoint;
			}

			// Half the symbol height in view units, e.g. height 3 at scale 20 gives a radius of
			// 30.
			double radius = 0.5 * settings.ShopWeld.Symbol_Height * view.Ref.Attributes.Scale;

			Circle circle = new Circle(view.Ref,pnt,radius);
			circle.Attributes.Line.Color = this.Color;
			circle.Attributes.Line.Type = LineTypes.SolidLine;
			// The solid hatch fills the shape with HatchColor; the same hatch is used for the shop
			// triangle.
			circle.Attributes.Hatch.Name = "hardware_SOLID";
			circle.Attributes.Hatch.OffsetX = view.Key1;
			circle.Attributes.Hatch.OffsetY = view.Key2;
            circle.Attributes.Hatch.Color = this.HatchColor;
			circle.Insert();
		}

		public void InsertTriangle_Shop(x_View view,x_Settings settings)
		{
			Point pnt = StartPoint;

			if (StartPoint.Z < EndPoint.Z) 
			{
				pnt = EndPoint;
			}

			// Side length of the triangle, e.g. height 4 at scale 10 gives 40; a butt weld halves
			// it to 20.
			double len = settings.ShopWeld.Symbol_Height * view.Ref.Attributes.Scale;

			if (PartPos == RelativePosition.Butt)
			{
				len /= 2;
			}

			Point pnt0 = pnt;
			// Both base corners are taken from the unshifted anchor, so they stay on the weld even
			// when the apex is moved below.
			Point pnt1 = x_Math.Translate.PointNew(pnt0,Dir1,len);
			Point pnt2 = x_Math.Translate.PointNew(pnt0,Dir2,len);

			if (PartPos == RelativePosition.Butt)
			{
				// For a butt weld the apex is moved opposite to DirOut, so the triangle straddles
				// the weld point instead of starting on it.
				pnt0 = x_Math.Translate.PointNew(pnt0,DirOut,-len);
			}

			PointList plist = new PointList();
			plist.Add(pnt0);
			plist.Add(pnt1);
			plist.Add(pnt2);

			Polygon polygon = new Polygon(view.Ref,plist);
			polygon.Attributes.Line.Color = this.Color;
			polygon.Attributes.Line.Type = LineTypes.SolidLine;
			polygon.Attributes.Hatch.Name = "hardware_SOLID";
			polygon.Attributes.Hatch.OffsetX = view.Key1;
			polygon.Attributes.Hatch.OffsetY = view.Key2;
            polygon.Attributes.Hatch.Color = this.HatchColor;
			// Zero bulge keeps the three edges straight.
			polygon.Bulge = 0.0;
			polygon.Insert();
		}

		public void InsertTriangle_Site(x_View view,x_Settings settings)
		{
			Point pnt = StartPoint;

			if (StartPoint.Z < EndPoint.Z) 
			{
				pnt = EndPoint;
			}

			double len = settings.SiteWeld.Symbol_Height * view.Ref.Attributes.Scale;

			Point pnt0 = pnt;
			Point pnt1 = x_Math.Translate.PointNew(pnt0,Dir1,len);
			Point pnt2 = x_Math.Translate.PointNew(pnt0,Dir2,len);
			// pnt3 is the corner opposite pnt0 in the parallelogram spanned by Dir1 and Dir2, so
			// the lines pnt0-pnt3 and pnt1-pnt2 are its two diagonals and form a cross.
			Point pnt3 = x_Math.Translate.PointNew(pnt1,Dir2,len);

			Line line = new Line(view.Ref,pnt0,pnt3);
			line.Attributes.Line.Color = this.Color;
			line.Attributes.Line.Type = LineTypes.SolidLine;
			line.Attributes.Arrowhead.Width = view.Key1;
			line.Attributes.Arrowhead.Height = view.Key2;
			line.Insert();

			// The same Line object is reused with new end points and inserted again for the second
			// stroke; the mark loops below rely on the same repeated Insert.
			line.StartPoint = pnt1;
			line.EndPoint = pnt2;
			line.Insert();
		}

		public void InsertLine_Visible(x_View view, x_Settings settings)
		{
			// The mark direction is later projected to XY and has Z cleared, so a DirOut with no X
			// or Y would give a zero vector; Dir2 is used instead, and the field stays changed
			// after the call.
			if (DirOut.X == 0 && DirOut.Y == 0)
			{
				DirOut = Dir2;
			}

			if (Site == Place.Shop) 
			{
				InsertLine_Shop_visible (view, settings);

				// The mark text is drawn only when the Sing flag of the matching shop or site
				// settings is set.
				if (settings.ShopWeld.Sing == true) 
				{
					InsertWeldText (view, settings);
				}
			}
			else 
			{
				InsertLine_Site_visible (view, settings);

				if (settings.SiteWeld.Sing == true) 
				{
					InsertWeldText (view, settings);
				}
			}
		}

		public void InsertLine_Invisible(x_View view,x_Settings settings)
		{
			// Same DirOut fallback as in InsertLine_Visible, for the same reason.
			if (DirOut.X == 0 && DirOut.Y == 0)
			{
				DirOut = Dir2;
			}

			if (Site == Place.Shop) 
			{
				InsertLine_Shop_invisible (view, settings);

				if (settings.ShopWeld.Sing == true) 
				{
					InsertWeldText (view, settings);
				}
			}
			else 
			{
				InsertLine_Site_invisible (view, settings);

				if (settings.SiteWeld.Sing == true) 
				{
					InsertWeldText (view, settings);
				}
			}
		}

		/// <summary>
		/// Draws evenly spaced ticks across the weld's XY projection, each Symbol_Height long and
		/// Symbol_Clearence apart, centred along the weld.
		/// </summary>
		private void InsertLine_Shop_visible(x_View view, x_Settings settings)
		{
			int change = 0;

			//Направление сварного шва
			Vector vec = DirOut;

			// A butt weld uses Dir1 for the side, and change = -1 makes each tick run from -direct
			// to +direct, so it crosses both sides; otherwise it starts on the weld line.
			if (PartPos == RelativePosition.Butt)
			{
				change = -1;
				vec = Dir1;
			}

			//Ортогональные проекции начальной и конечной точек сварного шва на XOY
			Point pnt1 = new Point(StartPoint.X,StartPoint.Y,0);
			Point pnt2 = new Point(EndPoint.X,EndPoint.Y,0);

			//Длина шва
			double full_length = Math.Sqrt((pnt1.X - pnt2.X) * (pnt1.X - pnt2.X) + (pnt1.Y - pnt2.Y) * (pnt1.Y - pnt2.Y));

			//Высота и расстояние между линиями
			double height = settings.ShopWeld.Symbol_Height * view.Ref.Attributes.Scale;
			double clearence = settings.ShopWeld.Symbol_Clearence * view.Ref.Attributes.Scale;

			//Направление шва по направлению p2 - p1
			Vector len = new Vector(pnt2.X - pnt1.X,pnt2.Y -pnt1.Y,0);
			len.Normalize(clearence);

			// The plane through the start with the weld direction as normal lets the projection
			// below remove the along-weld part of vec, leaving a sideways direction.
			GeometricPlane pl = new GeometricPlane(pnt1,len);

			//Направление стороны
			Vector direct = x_Math.Projection.VectorNew(vec,pl);
			direct.Z = 0;
			direct.Normalize(height);

			//Количество отрисовок на шве
			int count = (int)(full_length / clearence);
			// Leftover length is split evenly at both ends, e.g. length 105 and clearance 10 give
			// count 10 and a first tick 2.5 from the start.
			double len_n = (full_length - (clearence * count)) / 2;

			//Перемещение по вектору направления на величину
			x_Math.Translate.Point(pnt1,len,len_n);

			//Начальная и конечная точка линии
			Point pnt_beg = new Point(pnt1.X,pnt1.Y,0);
			Point pnt_end = new Point(pnt1.X,pnt1.Y,0);

			//Перемещение начальной и конечной точек линии по плоскости в соответствии с заданными направлениями
			pnt_beg.Translate(change * direct.X,change * direct.Y,change * direct.Z);
			pnt_end.Translate(direct.X,direct.Y,direct.Z);

			//Линия
			Line line = new Line(view.Ref,pnt_beg,pnt_end);
			line.Attributes.Line.Color = this.Color;
			line.Attributes.Line.Type = LineTypes.SolidLine;
			line.Attributes.Arrowhead.Width = view.Key1;
			line.Attributes.Arrowhead.Height = view.Key2;

			// The loop runs while the remaining length is not negative, giving count + 1 ticks;
			// for length 105 and clearance 10 that is 11 ticks, from 2.5 to 102.5.
			while(full_length >= 0)
			{
				line.Insert();
				line.StartPoint.Translate(len.X,len.Y,len.Z);
				line.EndPoint.Translate(len.X,len.Y,len.Z);
				full_length -= clearence;
			}
		}

		/// <summary>
		/// Draws ticks in pairs Symbol_Clearence apart, with the pairs separated by Space_Len, and
		/// centres the pattern along the weld.
		/// </summary>
		private void InsertLine_Shop_invisible(x_View view, x_Settings settings)
		{
			int change = 0;

			//Направление сварного шва
			Vector vec = DirOut;

			if (PartPos == RelativePosition.Butt)
			{
				change = -1;
				vec = Dir1;
			}

			//Ортогональные проекции начальной и конечной точек сварного шва на XOY
			Point pnt1 = new Point(StartPoint.X,StartPoint.Y,0);
			Point pnt2 = new Point(EndPoint.X,EndPoint.Y,0);

			//Длина шва
			double full_length = Math.Sqrt((pnt1.X - pnt2.X) * (pnt1.X - pnt2.X) + (pnt1.Y - pnt2.Y) * (pnt1.Y - pnt2.Y));

			//Высота и расстояние между линиями
			double height = settings.ShopWeld.Symbol_Height * view.Ref.Attributes.Scale;
			double clearence = settings.ShopWeld.Symbol_Clearence * view.Ref.Attributes.Scale;
			double space_len = settings.ShopWeld.Space_Len * view.Ref.Attributes.Scale;

			//Направление шва по направлению p2 - p1
			Vector len_c = new Vector(pnt2.X - pnt1.X,pnt2.Y -pnt1.Y,0);
			len_c.Normalize(clearence);

			GeometricPlane pl = new GeometricPlane(pnt1,len_c);

			//Направление стороны
			Vector direct = x_Math.Projection.VectorNew(vec,pl);
			direct.Z = 0;
			direct.Normalize(height);

			//Направление шва по направлению p2 - p1
			Vector len_s = new Vector(pnt2.X - pnt1.X,pnt2.Y -pnt1.Y,0);
			len_s.Normalize(space_len);

			//Количество отрисовок на шве
			int count = (int)(full_length / (clearence + space_len));
			//Определяется целесообразность рисования части межлинейного пространства в конце шва
			if (full_length < clearence * (count + 1) + space_len * count)
			{
				// count ends as the number of gaps, so count + 1 pairs are drawn. For length 125,
				// clearance 10 and space 30: count starts at 3, 125 < 130 lowers it to 2, the
				// offset is 17.5 and the pattern is 90 long. If the weld is shorter than one
				// clearance, count becomes -1 and nothing is drawn.
				count = count - 1;
			}

			//Расстояние от начала до засечки в начале шва
			double len_n = (full_length - (clearence * (count + 1)) - (space_len * count)) / 2;

			//Перемещение по вектору направления на величину
			x_Math.Translate.Point(pnt1,len_c,len_n);

			//Корректировка оставшейся не разделенной линии шва
			full_length -= (2 * len_n);

			//Начальная и конечная точка линии
			Point pnt_beg = new Point(pnt1.X,pnt1.Y,0);
			Point pnt_end = new Point(pnt1.X,pnt1.Y,0);

			//Перемещение начальной и конечной точек линии по плоскости в соответствии с заданными направлениями
			pnt_beg.Translate(change * direct.X,change * direct.Y,change * direct.Z);
			pnt_end.Translate(direct.X,direct.Y,direct.Z);

			//Линия
			Line line = new Line(view.Ref,pnt_beg,pnt_end);
			line.Attributes.Line.Color = this.Color;
			line.Attributes.Line.Type = LineTypes.SolidLine;
			line.Attributes.Arrowhead.Width = view.Key1;
			line.Attributes.Arrowhead.Height = view.Key2;

			// Each pass inserts a tick, steps one clearance, inserts the second tick and steps one
			// space. With 90 left the ticks fall at 0, 10, 40, 50, 80 and 90 from the first one,
			// and the break stops a second tick once the clearance step overruns.
			while(full_length > 0)
			{
				line.Insert();
				line.StartPoint.Translate(len_c.X,len_c.Y,len_c.Z);
				line.EndPoint.Translate(len_c.X,len_c.Y,len_c.Z);
				full_length = full_length - clearence;

				if (full_length < 0) break;
		
				line.Insert();
				line.StartPoint.Translate(len_s.X,len_s.Y,len_s.Z);
				line.EndPoint.Translate(len_s.X,len_s.Y,len_s.Z);
				full_length = full_length - space_len;

			}
		}
		
		/// <summary>
		/// Draws crosses, each Symbol_Height wide along the weld, whose starts are Symbol_Clearence
		/// apart, centred along the weld.
		/// </summary>
		private void InsertLine_Site_visible(x_View view, x_Settings settings)
		{
			int change = 0;

			//Направление сварного шва
			Vector vec = DirOut;
			
			if (PartPos == RelativePosition.Butt)
			{
				change = -1;
				vec = Dir1;
			}
			
			//Ортогональные проекции начальной и конечной точек сварного шва на XOY
			Point pnt1 = new Point(StartPoint.X,StartPoint.Y,0);
			Point pnt2 = new Point(EndPoint.X,EndPoint.Y,0);

			//Длина шва
			double full_length = Math.Sqrt((pnt1.X - pnt2.X) * (pnt1.X - pnt2.X) + (pnt1.Y - pnt2.Y) * (pnt1.Y - pnt2.Y));
			
			//Высота и расстояние между линиями
			double height = settings.SiteWeld.Symbol_Height * view.Ref.Attributes.Scale;
			
			// Clearance is reduced by the cross width, so the cross plus the gap after it add up
			// to the full Symbol_Clearence pitch.
			double clearence = settings.SiteWeld.Symbol_Clearence * view.Ref.Attributes.Scale - height;

			//Направление шва по направлению p2 - p1
			Vector len_c = new Vector(pnt2.X - pnt1.X,pnt2.Y -pnt1.Y,0);
			len_c.Normalize(height);

			Vector len = new Vector(pnt2.X - pnt1.X, pnt2.Y - pnt1.Y, 0);
			len.Normalize(clearence);
			
			GeometricPlane pl = new GeometricPlane(pnt1,len_c);
			
			//Направление стороны
			Vector direct = x_Math.Projection.VectorNew(vec,pl);
			direct.Z = 0;
			direct.Normalize(height);
			
			//Количество отрисовок на шве
			int count = (int)(full_length / (height + clearence));
			//Определяется целесообразность рисования части межлинейного пространства в конце шва
			if (full_length < height * (count + 1) + clearence * count)
			{
				// As in the shop pattern, count ends as the number of gaps, with count + 1
				// crosses. Height 2, clearance 5, scale 10 and length 230 give h = 20 and gap 30;
				// count 4 stays because 230 is not under 220, so the crosses start at 5, 55, 105,
				// 155 and 205.
				count = count - 1;
			}
			
			double len_n = (full_length - (height * (count + 1)) - (clearence * count)) / 2;
			
			//Перемещение по вектору направления на величину
			x_Math.Translate.Point(pnt1,len_c,len_n);

			//Корректировка оставшейся не разделенной линии шва
			full_length -= (2 * len_n);
			
			Point pnt_beg_vec = new Point(pnt1.X,pnt1.Y,0);
			Point pnt_end_vec = new Point(pnt1.X,pnt1.Y,0);

			Point pnt_beg_len = new Point(pnt1.X,pnt1.Y,0);
			Point pnt_end_len = new Point(pnt1.X,pnt1.Y,0);

			//Перемещение начальной и конечной точек линии по плоскости в соответствии с заданными направлениями
			pnt_beg_vec.Translate(change * direct.X,change * direct.Y,change * direct.Z);
			pnt_end_vec.Translate(direct.X,direct.Y,direct.Z);

			// line_vec and line_len join opposite corners of a box that is one height along the
			// weld and direct across it (from -direct for a butt weld), so together they draw an
			// X.
			pnt_end_vec.Translate(len_c.X,len_c.Y,len_c.Z);

			pnt_beg_len.Translate(direct.X,direct.Y,direct.Z);
			pnt_end_len.Translate(change * direct.X,change * direct.Y,change * direct.Z);

			pnt_end_len.Translate(len_c.X,len_c.Y,len_c.Z);
			//Линия
			
			Line line_vec = new Line(view.Ref,pnt_beg_vec,pnt_end_vec);
			line_vec.Attributes.Line.Color = this.Color;
			line_vec.Attributes.Line.Type = LineTypes.SolidLine;
			line_vec.Attributes.Arrowhead.Width = view.Key1;
			line_vec.Attributes.Arrowhead.Height = view.Key2;

			Line line_len = new Line(view.Ref, pnt_beg_len, pnt_end_len);
			line_len.Attributes.Line.Color = this.Color;
			line_len.Attributes.Line.Type = LineTypes.SolidLine;
			line_len.Attributes.Arrowhead.Width = view.Key1;
			line_len.Attributes.Arrowhead.Height = view.Key2;

			// Each pass inserts one cross and steps both lines by gap plus width, one full pitch.
			while(full_length > 0)
			{
				line_vec.Insert();
				line_len.Insert();

				line_vec.StartPoint.Translate(len.X,len.Y,len.Z);
				line_vec.EndPoint.Translate(len.X,len.Y,len.Z);
				line_len.StartPoint.Translate(len.X,len.Y,len.Z);
				line_len.EndPoint.Translate(len.X,len.Y,len.Z);

				line_vec.StartPoint.Translate(len_c.X,len_c.Y,len_c.Z);
				line_vec.EndPoint.Translate(len_c.X,len_c.Y,len_c.Z);
				line_len.StartPoint.Translate(len_c.X,len_c.Y,len_c.Z);
				line_len.EndPoint.Translate(len_c.X,len_c.Y,len_c.Z);

				full_length = full_length - height - clearence;
			}
		}

		/// <summary>
		/// Draws crosses in pairs: crosses in a pair start Symbol_Clearence apart, and the second
		/// cross of a pair and the first of the next start Space_Len apart.
		/// </summary>
		private void InsertLine_Site_invisible(x_View view, x_Settings settings)
		{
			int change = 0;

			//Направление сварного шва
			Vector vec = DirOut;
			
			if (PartPos == RelativePosition.Butt)
			{
				change = -1;
				vec = Dir1;
			}
			
			//Ортогональные проекции начальной и конечной точек сварного шва на XOY
			Point pnt1 = new Point(StartPoint.X,StartPoint.Y,0);
			Point pnt2 = new Point(EndPoint.X,EndPoint.Y,0);

			//Длина шва
			double full_length = Math.Sqrt((pnt1.X - pnt2.X) * (pnt1.X - pnt2.X) + (pnt1.Y - pnt2.Y) * (pnt1.Y - pnt2.Y));
			
			//Высота и расстояние между линиями
			double height = settings.SiteWeld.Symbol_Height * view.Ref.Attributes.Scale;

			double space = height;
			
			double clearence = settings.SiteWeld.Symbol_Clearence * view.Ref.Attributes.Scale - height;

			// Both pitches lose one cross width, so each step in the loop, gap plus width, equals
			// the configured pitch.
			double space_len = settings.SiteWeld.Space_Len * view.Ref.Attributes.Scale - space;

			//Направление шва по направлению p2 - p1
			Vector len_c = new Vector(pnt2.X - pnt1.X,pnt2.Y -pnt1.Y,0);
			len_c.Normalize(space);

			Vector len_cl = new Vector(pnt2.X - pnt1.X,pnt2.Y -pnt1.Y,0);
			len_cl.Normalize(clearence);

			Vector len_s = new Vector(pnt2.X - pnt1.X,pnt2.Y -pnt1.Y,0);
			len_s.Normalize(space_len);
			
			GeometricPlane pl = new GeometricPlane(pnt1,len_c);
			
			//Направление стороны
			Vector direct = x_Math.Projection.VectorNew(vec,pl);
			direct.Z = 0;
			direct.Normalize(height);
			
			//Количество отрисовок на шве
			int count = (int)(full_length / (2 * space + clearence + space_len));
			//Определяется целесообразность рисования части межлинейного пространства в конце шва
			if (full_length < (2 * count * space + count * clearence + (count - 1) * space_len))
			{
				// count is the number of pairs, and the pattern is count pairs plus count - 1 gaps
				// between them. Height 2, clearance 5, space 12, scale 10 and length 400 give
				// width 20, gaps 30 and 100, count 2, offset 80 and crosses starting at 80, 130,
				// 250 and 300.
				count = count - 1;
			}

			double len_n = (full_length - (2 * count * space) - (count * clearence) - ((count - 1) * space_len)) / 2;

			//Перемещение по вектору направления на величину
			x_Math.Translate.Point(pnt1,len_c,len_n);

			//Корректировка оставшейся не разделенной линии шва
			full_length -= (2 * len_n);
			
			Point pnt_beg_vec = new Point(pnt1.X,pnt1.Y,0);
			Point pnt_end_vec = new Point(pnt1.X,pnt1.Y,0);
			
			Point pnt_beg_len = new Point(pnt1.X,pnt1.Y,0);
			Point pnt_end_len = new Point(pnt1.X,pnt1.Y,0);

			//Перемещение начальной и конечной точек линии по плоскости в соответствии с заданными направлениями
			pnt_beg_vec.Translate(change * direct.X,change * direct.Y,change * direct.Z);
			pnt_end_vec.Translate(direct.X,direct.Y,direct.Z);
			pnt_end_vec.Translate(len_c.X,len_c.Y,len_c.Z);
			
			pnt_beg_len.Translate(direct.X,direct.Y,direct.Z);
			pnt_end_len.Translate(change * direct.X,change * direct.Y,change * direct.Z);
			pnt_end_len.Translate(len_c.X,len_c.Y,len_c.Z);
			
			//Линия
			Line line_vec = new Line(view.Ref,pnt_beg_vec,pnt_end_vec);
			line_vec.Attributes.Line.Color = this.Color;
			line_vec.Attributes.Line.Type = LineTypes.SolidLine;
			line_vec.Attributes.Arrowhead.Width = view.Key1;
			line_vec.Attributes.Arrowhead.Height = view.Key2;

			Line line_len = new Line(view.Ref,pnt_beg_len,pnt_end_len);
			line_len.Attributes.Line.Color = this.Color;
			line_len.Attributes.Line.Type = LineTypes.SolidLine;
			line_len.Attributes.Arrowhead.Width = view.Key1;
			line_len.Attributes.Arrowhead.Height = view.Key2;
			
			// Each pass draws both crosses of a pair; the break skips the second cross once the
			// in-pair step overruns the remaining length.
			while(full_length > 0)
			{
				line_vec.Insert();
				line_len.Insert();
				
				line_vec.StartPoint.Translate(len_cl.X,len_cl.Y,len_cl.Z);
				line_vec.EndPoint.Translate(len_cl.X,len_cl.Y,len_cl.Z);
				line_len.StartPoint.Translate(len_cl.X,len_cl.Y,len_cl.Z);
				line_len.EndPoint.Translate(len_cl.X,len_cl.Y,len_cl.Z);
				
				line_vec.StartPoint.Translate(len_c.X,len_c.Y,len_c.Z);
				line_vec.EndPoint.Translate(len_c.X,len_c.Y,len_c.Z);
				line_len.StartPoint.Translate(len_c.X,len_c.Y,len_c.Z);
				line_len.EndPoint.Translate(len_c.X,len_c.Y,len_c.Z);
				
				full_length = full_length - space - clearence;

				if (full_length < 0) break;

				line_vec.Insert();
				line_len.Insert();
				
				line_vec.StartPoint.Translate(len_s.X,len_s.Y,len_s.Z);
				line_vec.EndPoint.Translate(len_s.X,len_s.Y,len_s.Z);
				line_len.StartPoint.Translate(len_s.X,len_s.Y,len_s.Z);
				line_len.EndPoint.Translate(len_s.X,len_s.Y,len_s.Z);
				
				line_vec.StartPoint.Translate(len_c.X,len_c.Y,len_c.Z);
				line_vec.EndPoint.Translate(len_c.X,len_c.Y,len_c.Z);
				line_len.StartPoint.Translate(len_c.X,len_c.Y,len_c.Z);
				line_len.EndPoint.Translate(len_c.X,len_c.Y,len_c.Z);
				
				full_length = full_length - space - space_len;
			}
		}

		public void InsertWeldText(x_View view,x_Settings settings)
		{
			// An empty Mark means there is no text to draw.
			if (Mark == "") return;

			Point pnt1 = new Point(StartPoint.X,StartPoint.Y,0);
			Point pnt2 = new Point(EndPoint.X,EndPoint.Y,0);

			//Направление сварного шва
			Vector vec = new Vector(pnt2.X - pnt1.X,pnt2.Y - pnt1.Y,0);
			GeometricPlane pl = new GeometricPlane(pnt1,vec);

			//Положение текста
			Point pnt = x_New.Point(TextPoint);

			//Вычисление угла поворота соответствующего текста
			Vector direct = x_Math.Projection.VectorNew(DirOut,pl);
			// direct is DirOut with its along-weld and Z parts removed, so the text is pushed
			// sideways from TextPoint on the same side as the marks.
			direct.Z = 0;

			Text text = new Text(view.Ref,pnt,Mark);

			// The loaded attribute set comes first, so the frame, arrowhead and alignment settings
			// that follow override it.
			text.Attributes.LoadAttributes(TextAttr);
			text.Attributes.ArrowHead.Width = view.Key1;
			text.Attributes.ArrowHead.Height = view.Key2;
			text.Attributes.Frame.Type = FrameTypes.None;
			text.Attributes.ArrowHead.ArrowPosition = ArrowheadPositions.None;
			text.Attributes.Alignment = TextAlignment.Center;

			// The offset clears the symbol height, half the font height and one more unit, all
			// scaled, e.g. height 3, font 2.5 and scale 20 give (3 + 1.25 + 1) * 20 = 105.
			double len = ((Site == Place.Shop ? settings.ShopWeld : settings.SiteWeld).Symbol_Height + text.Attributes.Font.Height / 2 + 1) * view.Ref.Attributes.Scale;
			text.InsertionPoint = x_Math.Translate.PointNew(pnt,direct,len);

			Vector vec1 = new Vector(1,0,0);

			// Angle between direct and the X axis, turned from radians to degrees, in the 0-180
			// range.
			double angle = x_Math.Vector.Angle_180(direct,vec1) * 180 / Math.PI;

			double Z = 1;
			// The cross of X with direct has Z equal to direct's Y, so a negative Z means direct
			// points below the X axis and the angle is mirrored to 360 - angle. Within 1 degree of
			// the axis no mirror is done. For direct (0,-1,0), 90 becomes 270.
			if (Z < angle && angle < 180 - Z && vec1.Cross(direct).Z < 0)
			{
				angle = 360 - angle;
			}

			// Adding 90 turns the baseline perpendicular to direct, so the text runs along the
			// weld, e.g. 270 gives 360.
			text.Attributes.Angle = angle + 90;

			text.Insert();
		}

		/// <summary>
		/// Indexes 0 to 13 map to fixed colours; any other index gives White.
		/// </summary>
		private DrawingColors ColorByIndex(int index)
		{
			DrawingColors result = DrawingColors.White;

			switch(index)
			{
			case 0: result = DrawingColors.Red; break;
			case 1: result = DrawingColors.Red1; break;
			case 2: result = DrawingColors.Green; break;
			case 3: result = DrawingColors.Green1; break;
			case 4: result = DrawingColors.Blue; break;
			case 5: result = DrawingColors.Blue1; break;
			case 6: result = DrawingColors.Yellow_0; break;
			case 7: result = DrawingColors.White; break;
			case 8: result = DrawingColors.Magenta; break;
			case 9: result = DrawingColors.Magenta1; break;
			case 10: result = DrawingColors.Cyan; break;
			case 11: result = DrawingColors.Cyan1; break;
			case 12: result = DrawingColors.DarkRed; break;
			case 13: result = DrawingColors.DarkRed1; break;
			}

			return result;
		}

        /// <summary>
        /// Uses the same index order as ColorByIndex, so fill and outline match, with White for
        /// indexes outside 0 to 13.
        /// </summary>
        private DrawingHatchColors HatchColorByIndex(int index)
        {
            DrawingHatchColors result = DrawingHatchColors.White;

            switch (index)
            {
            case 0: result = DrawingHatchColors.Red; break;
            case 1: result = DrawingHatchColors.Red1; break;
            case 2: result = DrawingHatchColors.Green; break;
            case 3: result = DrawingHatchColors.Green1; break;
            case 4: result = DrawingHatchColors.Blue; break;
            case 5: result = DrawingHatchColors.Blue1; break;
            case 6: result = DrawingHatchColors.Yellow_0; break;
            case 7: result = DrawingHatchColors.White; break;
            case 8: result = DrawingHatchColors.Magenta; break;
            case 9: result = DrawingHatchColors.Magenta1; break;
            case 10: result = DrawingHatchColors.Cyan; break;
            case 11: result = DrawingHatchColors.Cyan1; break;
            case 12: result = DrawingHatchColors.DarkRed; break;
            case 13: result = DrawingHatchColors.DarkRed1; break;
            }

            return result;
        }
	}
}
