/*
 * Draws weld markings onto views of an assembly drawing or of selected general-arrangement views.
 * Run finds the assemblies, sets the model work plane to global, clears old markings in the
 * qualifying views, and collects the welds once for all views. For each view, DrawWeldsToView
 * moves those welds into display coordinates, clips them, and sorts them into line welds and welds
 * pointing at the viewer. It removes overlaps and then draws each mark depending on how many
 * assembly solids lie above it. Run sets settings.AssemblyDWG before the welds are collected,
 * because GetWeldsFromPart reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
 
using Tekla.Structures;
using Tekla.Structures.Drawing;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;


namespace DrawWeldsInDWG
{
	class x_Drawer
	{
		/// <summary>
		/// Set by Run and used for every ReportProgress call, so it holds the worker from the
		/// latest Run.
		/// </summary>
		static BackgroundWorker fld_backgroundWorker;

		//-----------------------------------------------------------------
		public static string Run(Model model, DrawingHandler dwgRef, Drawing dwg, x_Settings settings
								, BackgroundWorker worker, int progresMax)
		{
			fld_backgroundWorker = worker;

			// A finished run also returns an empty string, so a missing drawing ends without a
			// message; only non-empty returns are messages for the user.
			if (dwg == null)
			{
				return "";
			}
			
			List<Assembly> assemblyList = new List<Assembly>();
			DrawingObjectEnumerator viewEnum = null;

			// For an assembly drawing, the assembly comes from the drawing's identifier, and the
			// views are the selected objects, or every sheet view when nothing is selected.
			AssemblyDrawing assemblyDWG = dwg as AssemblyDrawing;
			if (assemblyDWG != null)
			{
				Assembly assembly = model.SelectModelObject(assemblyDWG.AssemblyIdentifier) as Assembly;
				assemblyList.Add(assembly);
				viewEnum = dwgRef.GetDrawingObjectSelector().GetSelected();
				if (viewEnum.GetSize() == 0)
				{
					viewEnum = dwg.GetSheet().GetViews();
				}
				// GetWeldsFromPart reads this flag to decide whether CalcNormalSite runs, so it
				// must be set before the welds are collected.
				settings.AssemblyDWG = true;
			}

			if (dwg is GADrawing)
			{
				viewEnum = dwgRef.GetDrawingObjectSelector().GetSelected();
				if (viewEnum.GetSize() == 0)
				{
					return "Для чертежей общего вида, перед запуском, необходимо\n"
						 + "выделить виды в которых будет нарисована сварка.";
				}
				assemblyList = GetAssemblyFromG(model, viewEnum);
				settings.AssemblyDWG = false;
			}

			// The list stays empty when the drawing is neither an assembly nor a GA drawing, or
			// when the selected GA views contain no parts.
			if (assemblyList.Count == 0)
			{
				return "Программа работает только для сборочных чертежей\n"
					 + "и чертежей общего вида.";
			}

			//----------------------------------------


			TransformationPlane lastPlane = model.GetWorkPlaneHandler().GetCurrentTransformationPlane();
			// Weld points are read in global coordinates; both later return paths put lastPlane
			// back.
			model.GetWorkPlaneHandler().SetCurrentTransformationPlane(new TransformationPlane());

			//------------------------
			List<x_View> viewList = GetViewList(viewEnum);

			// Old markings are cleared in every qualifying view first, so with DeleteOnly the run
			// only clears them.
			foreach (x_View view in viewList)
			{
				view.DeleteOldWeld();
			}

			//------
			if (settings.DeleteOnly)
			{
				model.GetWorkPlaneHandler().SetCurrentTransformationPlane(lastPlane);
				return "";
			}

			// От 25 до 50
			fld_backgroundWorker.ReportProgress(progresMax / 4);

			//---------------
			// Чтобы не создавать ассамблю много раз
			// создаю её только один раз, после передаю в остальные функции

			x_Assembly assemblyMain = new x_Assembly(assemblyList);
			List<x_Weld> weldList = GetWeldsFromAssambly(assemblyMain, settings);

			// От 50 до 99
			double step = 3.0 * progresMax / (4 * viewList.Count);
			// Each view reports the same value, step, not a running total. With progresMax 100 and
			// 3 views, step is 300/12 = 25. With no views, step is infinite but never reported.
			foreach (x_View view in viewList)
			{
				fld_backgroundWorker.ReportProgress((int)step);
				DrawWeldsToView(model, assemblyMain, view, weldList, settings);
			}

			
			//------ Возвращаю рабочую плоскость назад ----
			model.GetWorkPlaneHandler().SetCurrentTransformationPlane(lastPlane);

			return "";
		}

		//-----------------------------------------------------
		public static List<Assembly> GetAssemblyFromG(Model model, DrawingObjectEnumerator viewEnum)
		{
			List<Assembly> assemblyList = new List<Assembly>();
			// Keyed by assembly ID, so an assembly reached through several parts or views is added
			// only once.
			Hashtable hash = new Hashtable();

			while (viewEnum.MoveNext())
			{
				ViewBase view = viewEnum.Current as ViewBase;
				if (view != null)
				{
					DrawingObjectEnumerator viewPartsEnum = view.GetAllObjects(typeof(Tekla.Structures.Drawing.Part));
					while (viewPartsEnum.MoveNext())
					{
						Tekla.Structures.Drawing.Part partDwg = viewPartsEnum.Current as Tekla.Structures.Drawing.Part;
						Tekla.Structures.Model.Part partModel = model.SelectModelObject(partDwg.ModelIdentifier) as Tekla.Structures.Model.Part;
						Assembly assembly = partModel.GetAssembly();
						if (!hash.Contains(assembly.Identifier.ID))
						{
							hash.Add(assembly.Identifier.ID, null);
							assemblyList.Add(assembly);
						}
					}
				}
			}
			return assemblyList;
		}

		//-----------------------------------------------------
		public static List<x_Weld> GetWeldsFromAssambly(x_Assembly assembly, x_Settings settings)
		{
			List<x_Weld> weldList = new List<x_Weld>();
			// Shared across all parts of the assembly, so a weld returned by both of the parts it
			// joins is processed only once.
			Hashtable hashTable = new Hashtable();

			foreach (Tekla.Structures.Model.Part part in assembly.PartList)
			{
				GetWeldsFromPart(assembly, part, settings, ref weldList, ref hashTable);
			}
			return weldList;
		}

		//-----------------------------------------------------
		public static void GetWeldsFromPart(x_Assembly assembly, Tekla.Structures.Model.Part part, x_Settings settings, ref List<x_Weld> weldList, ref Hashtable hashTable)
		{
			ModelObjectEnumerator weldsEnum = part.GetWelds();
			while (weldsEnum.MoveNext())
			{
				Tekla.Structures.Model.Weld weld = weldsEnum.Current as Tekla.Structures.Model.Weld;
				if (weld != null)
				{
					// Welds with SizeAbove of 1 or less are skipped, as are shop or site welds
					// whose kind is switched off in settings.
					if (weld.SizeAbove <= 1)
					{
						continue;
					}
					if (weld.ShopWeld && settings.ShopWeld.Draw == false)
					{
						continue;
					}
					if (!weld.ShopWeld && settings.SiteWeld.Draw == false)
					{
						continue;
					}
					if (hashTable.Contains(weld.Identifier.ID))
					{
						continue;
					}
					//-----------
					x_Weld new_Weld = new x_Weld(settings);
					// The parser fills up to three x_Weld objects from one model weld; any whose
					// PartPos stays Null is discarded below.
					x_Weld new_Weld2 = new x_Weld(settings);
					x_Weld new_Weld3 = new x_Weld(settings);

					x_WeldParser parser = new x_WeldParser(weld, new_Weld, new_Weld2, new_Weld3, settings);
					if (settings.AssemblyDWG)
					{
						// The site normal is computed only for assembly drawings; it stays unset
						// for GA views.
						parser.CalcNormalSite(weld, assembly.Ref);
					}

					if (new_Weld.PartPos != x_Weld.RelativePosition.Null)
					{
						weldList.Add(new_Weld);
					}
					if (new_Weld2.PartPos != x_Weld.RelativePosition.Null)
					{
						weldList.Add(new_Weld2);
					}
					if (new_Weld3.PartPos != x_Weld.RelativePosition.Null)
					{
						weldList.Add(new_Weld3);
					}
					hashTable.Add(weld.Identifier.ID, null);
					continue;
				}
				// A polygon weld is split into one segment for each pair of neighbouring points,
				// with no closing segment: 4 points give 3 segments, and each is parsed like a
				// straight weld.
				PolygonWeld pWeld = weldsEnum.Current as PolygonWeld;
				if (pWeld != null)
				{
					if (pWeld.SizeAbove <= 1)
					{
						continue;
					}
					if (pWeld.ShopWeld && settings.ShopWeld.Draw == false)
					{
						continue;
					}
					if (!pWeld.ShopWeld && settings.SiteWeld.Draw == false)
					{
						continue;
					}
					if (hashTable.Contains(pWeld.Identifier.ID))
					{
						continue;
					}
					hashTable.Add(pWeld.Identifier.ID, null);

					Point p1 = pWeld.Polygon.Points[0] as Point;
					for (int i = 1; i < pWeld.Polygon.Points.Count; i++)
					{
						Point p2 = pWeld.Polygon.Points[i] as Point;

						x_Weld new_Weld = new x_Weld(settings);
						x_Weld new_Weld2 = new x_Weld(settings);
						x_Weld new_Weld3 = new x_Weld(settings);

						x_WeldParser parser = new x_WeldParser(pWeld, p1, p2, new_Weld, new_Weld2, new_Weld3, settings);
						if (settings.AssemblyDWG)
						{
							parser.CalcNormalSite(pWeld, assembly.Ref);
						}

						if (new_Weld.PartPos != x_Weld.RelativePosition.Null)
						{
							weldList.Add(new_Weld);
						}
						if (new_Weld2.PartPos != x_Weld.RelativePosition.Null)
						{
							weldList.Add(new_Weld2);
						}
						if (new_Weld3.PartPos != x_Weld.RelativePosition.Null)
						{
							weldList.Add(new_Weld3);
						}
						p1 = p2;
					}
				}
			}
		}
			
		//-----------------------------------------------------
		public static List<x_View> GetViewList(DrawingObjectEnumerator viewEnum)
		{
			// Needed because the enumerator may already be consumed, since GetAssemblyFromG walks
			// it to the end for GA drawings.
			viewEnum.Reset();

			List<x_View> viewList = new List<x_View>();
			while (viewEnum.MoveNext())
			{
				// Selected objects that are not views are skipped.
				View view = viewEnum.Current as View;
				if (view == null)
					continue;

				// Нельзя, сварку на виде, где осевые плоскости примыкаемой детали параллельны изометрической плоскости виду.
				Vector displayZ = view.DisplayCoordinateSystem.AxisX.Cross(view.DisplayCoordinateSystem.AxisY);
				// Как определить вид общего вида?.
				// Все виды считаются видами общего вида, если у которых видовая плоскость перпендикулярна плоскости вывода.
				if (x_Math.Vector.IsOrtogonal(view.ViewCoordinateSystem.AxisX, displayZ)
				 || x_Math.Vector.IsOrtogonal(view.ViewCoordinateSystem.AxisY, displayZ))
				{
					// Only views that pass this test are cleared and drawn into by Run.
					viewList.Add(new x_View(view));
				}
			}
			return viewList;
		}
	
		//-----------------------------------------------------
		public static void DrawWeldsToView(Model model, x_Assembly assemly, x_View view, List<x_Weld> weldList, x_Settings settings)
		{
			// Запоминаю прошлую рабочую плоскость / потом верну назад
			TransformationPlane lastPlane = model.GetWorkPlaneHandler().GetCurrentTransformationPlane();
			// Marks inserted after this line use view display coordinates; lastPlane is put back
			// at the end.
			model.GetWorkPlaneHandler().SetCurrentTransformationPlane(new TransformationPlane(view.Ref.DisplayCoordinateSystem));

			List<x_Weld> newWeldList = new List<x_Weld>();
			List<x_Weld> newWeldList2 = new List<x_Weld>();

			// Converts the global weld points into the display system set just above.
			Matrix matrix = MatrixFactory.ToCoordinateSystem(view.Ref.DisplayCoordinateSystem);
			Vector viewDirZ = new Vector(0, 0, 1);
			// Angle_90 results are in radians here, as the later multiplications by 180/PI show;
			// 5° is about 0.087.
			double epsMax = 5 * Math.PI / 180;

			foreach (x_Weld weld in weldList)
			{
				Point stPoint = matrix.Transform(weld.StartPoint);
				Point enPoint = matrix.Transform(weld.EndPoint);

				// Clips the weld to the view; a null result means it lies outside and is skipped.
				LineSegment view_Weld_Segment = view.Intersection(stPoint, enPoint);
				if (view_Weld_Segment == null)
				{
					continue;
				}
				// Works on a copy, so the shared weldList stays unchanged for the following views.
				x_Weld tempWeld = new x_Weld(weld);
				tempWeld.Transform(matrix);
				tempWeld.StartPoint = view_Weld_Segment.Point1;
				tempWeld.EndPoint = view_Weld_Segment.Point2;

				Vector dirEn = x_New.Vector(tempWeld.StartPoint, tempWeld.EndPoint);

				// Относительно однонаправленного вектора оси Z
				// относительно горизонтальных швов
				if (x_Math.Vector.Angle_90(viewDirZ, dirEn) < epsMax) 
				{
					newWeldList2.Add(tempWeld);
					continue;
				}
				// A site weld whose normal lies more than 40° from view Z is not drawn in this
				// view.
				if (tempWeld.Site == x_Weld.Place.Site
				 && tempWeld.NormalSite != null
				 && (x_Math.Vector.Angle_90(viewDirZ, tempWeld.NormalSite) * 180.0 / Math.PI) > 40) 
				{
					continue;
				}
				// T-connections are always kept; butt welds are kept only when DirOut is within
				// 80° of view Z. Any other position is dropped.
				if (tempWeld.PartPos == x_Weld.RelativePosition.T_conn)
				{
					newWeldList.Add(tempWeld);
				}
				else if (tempWeld.PartPos == x_Weld.RelativePosition.Butt
					  && x_Math.Vector.Angle_90(tempWeld.DirOut, viewDirZ) * 180.0 / Math.PI < 80)
				{
					newWeldList.Add(tempWeld);
				}
			}

			//-------------------------------------
			newWeldList = DelColladeWeld_Line(newWeldList, settings, view);
			newWeldList2 = DelColladeWeld_Orto(newWeldList2, settings, view);

			//-------------------------
			List<Solid> solidList = assemly.GetSolidList();

			// Visibility is tested with a vertical segment from a point just off the weld up to
			// the top of the restriction box. No solid hit means a visible line and one hit means
			// a hidden line. Two or more hits trigger one retry a quarter of the weld length
			// further along (100 for a 400 weld); if that still hits two, nothing is drawn.
			foreach (x_Weld weld in newWeldList)
			{
				Point pMid = x_Math.Translate.PointNew(weld.MiddlePoint, weld.DirOut, 2);
				if (weld.PartPos == x_Weld.RelativePosition.Butt)
				{
					x_Math.Translate.Point(pMid, weld.Dir1, 1);
				}
				Point top = new Point(pMid.X, pMid.Y, view.Ref.RestrictionBox.MaxPoint.Z);
				int count = CalcHideParts(solidList, pMid, top, 2);
				if (count == 0)
				{
					weld.InsertLine_Visible(view, settings);
					continue;
				}
				if (count == 1)
				{
					weld.InsertLine_Invisible(view, settings);
					continue;
				}
				//----
				Vector vec = x_New.Vector(weld.StartPoint, weld.EndPoint);
				double len = Distance.PointToPoint(weld.StartPoint, weld.EndPoint);
				x_Math.Translate.Point(pMid, vec, len * 0.25);
				top = new Point(pMid.X, pMid.Y, view.Ref.RestrictionBox.MaxPoint.Z);
				count = CalcHideParts(solidList, pMid, top, 2);
				if (count == 0)
				{
					weld.InsertLine_Visible(view, settings);
					continue;
				}
				if (count == 1)
				{
					weld.InsertLine_Invisible(view, settings);
				}
			}
			
			foreach (x_Weld weld in newWeldList2)
			{
				// Tested from the higher end, and a triangle is drawn only when no solid lies
				// above it (stopCount 1).
				Point pMid = x_Math.Translate.PointNew(weld.MiddlePoint, weld.DirOut, 2);
				pMid.Z = Math.Max(weld.StartPoint.Z, weld.EndPoint.Z);
				Point top = new Point(pMid.X, pMid.Y, view.Ref.RestrictionBox.MaxPoint.Z);
				int count = CalcHideParts(solidList, pMid, top, 1);
				if (count == 0)
				{
					weld.InsertTriangle(view, settings);
				}
			}
			//------
		
			// Возвращаю рабочую плоскость назад
			model.GetWorkPlaneHandler().SetCurrentTransformationPlane(lastPlane);
		}
	
		//-------------------------------------------------
		public static List<x_Weld> DelColladeWeld_Line(List<x_Weld> weldList, x_Settings settings, x_View view)
		{
			List<x_Weld> leftWelds = new List<x_Weld>();
			
			if (weldList.Count == 0)
			{
				return leftWelds;
			}

			// Необходимо для более точного просчёта места
			weldList.Sort(x_Weld.Compare);

			List<x_WeldArea> areaList = new List<x_WeldArea>();
			
			// Width of an occupied band, for example symbol height 3 at scale 20 gives 60.
			double width = settings.ShopWeld.Symbol_Height * view.Ref.Attributes.Scale;

			// Добавляем левый сварочный шов
			for (int i = 0; i < weldList.Count; i++)
			{
				x_WeldArea area = new x_WeldArea(weldList[i], width);
				// CheckArea either adds the area, drops it, or splits it into pieces, so areaList
				// ends up holding non-overlapping welds.
				CheckArea(areaList, area, width, view, settings);
			}

			foreach (x_WeldArea area in areaList)
			{
				leftWelds.Add(area.Weld);
			}
			//-------------------------------
			// расположение текста после проверки всех выделенных областей
			double titleShift = (settings.ShopWeld.Symbol_Height + 4) * view.Ref.Attributes.Scale;
			foreach (x_Weld weld in leftWelds)
			{
				// Estimated text length: 1.5 per character of Mark, times the view scale.
				double lenText = 1.5 * weld.Mark.Length * view.Ref.Attributes.Scale;

				Point st = new Point(weld.StartPoint.X, weld.StartPoint.Y, 0);
				Point en = new Point(weld.EndPoint.X, weld.EndPoint.Y, 0);
				Point mid = x_Math.Middel.Point(st, en);
				Point pText = x_New.Point(mid);
				double distWeld = Distance.PointToPoint(st, en);
				double shift = distWeld * 0.25;

				Vector normal = new Vector(weld.DirOut.X, weld.DirOut.Y, 0);
				Vector dir = x_New.Vector(st, en);
				// When DirOut has no XY component, Dir2 gives the side on which the text is
				// placed.
				if ((normal.X == 0) && (normal.Y == 0))
				{
					normal = new Vector(weld.Dir2.X, weld.Dir2.Y, 0);
				}

				// The text band is centred on mid along the weld and shifted sideways by
				// titleShift. If it hits an area, it is moved a quarter of the weld length
				// forward, or backward if forward also hits. The first area that allows a move
				// ends the search.
				LineSegment line = new LineSegment();
				line.Point1 = x_Math.Translate.PointNew(mid, dir, lenText * 0.5);
				line.Point2 = x_Math.Translate.PointNew(mid, dir, -lenText * 0.5);

				x_Math.Translate.Segment(line, normal, titleShift);

				foreach (x_WeldArea area in areaList)
				{
					if (area.IntersectionSegment(line))
					{
						LineSegment lineTemp = x_Math.Translate.SegmentNew(line, dir, shift);
						if (area.IntersectionSegment(lineTemp))
						{
							LineSegment lineTemp2 = x_Math.Translate.SegmentNew(line, dir, -shift);
							if (!area.IntersectionSegment(lineTemp2))
							{
								x_Math.Translate.Point(mid, dir, -shift);
								break;
							}
						}
						else
						{
							x_Math.Translate.Point(mid, dir, shift);
							break;
						}
					}
				}
				// Text that did not move is shifted one text length along a long weld: distWeld
				// 1000 and lenText 180 give a ratio of 5.6, so mid moves 180.
				if (x_Math.Compare.Points(mid, pText) && distWeld / lenText > 4)
				{
					x_Math.Translate.Point(mid, dir, lenText);
				}
				weld.TextPoint = x_New.Point(mid);
			}
			return leftWelds;
		}
	
		//------------------------------------------------
		public static void CheckArea(List<x_WeldArea> listArea, x_WeldArea area, double width, x_View view, x_Settings settings)
		{
			List<LineSegment> TwoLineSegment = null;
			// Intersection returns null when there is no overlap. An empty list means the new area
			// is dropped. A non-empty list means the area is replaced by those pieces, each
			// checked again against the whole list.
			bool NotIntersect = true;
			for (int i = 0; i < listArea.Count; i++)
			{
				TwoLineSegment = listArea[i].Intersection(area, view);
				if (TwoLineSegment != null)
				{
					// Скрываемый сварной шов нужно провести ещё раз через обработку
					// поскольку вычисления показывают, что один скрытый шов заменён на два видимых
					// и обратно накладывается на один из них
					if (TwoLineSegment.Count == 0)
					{
						NotIntersect = false;
						break;
					}
					// Проводим сварочный шов через обработку
					foreach (LineSegment line in TwoLineSegment)
					{
						x_Weld newWeld = new x_Weld(area.Weld);
						newWeld.StartPoint = x_New.Point(line.Point1);
						newWeld.EndPoint = x_New.Point(line.Point2);
						newWeld.MiddlePoint =  x_Math.Middel.Point(newWeld.StartPoint, newWeld.EndPoint);
						//---
						x_WeldArea newArea = new x_WeldArea(newWeld, width);
						// The pieces are checked recursively, and the original area is not added.
						CheckArea(listArea, newArea, width, view, settings);
					}
					// Скрываемый сварной шов проводим ещё раз
					NotIntersect = false;
					break;
				}
			}
			//---
			if (NotIntersect)
			{
				listArea.Add(area);
			}
		}
	
		//-----------------------------------------------------
		public static List<x_Weld> DelColladeWeld_Orto(List<x_Weld> weldList, x_Settings settings, x_View view)
		{
			List<x_AABB> aabbList = new List<x_AABB>();
			// Length of the triangle symbol area: 1.4 symbol heights times the view scale.
			double lenSymbol = settings.ShopWeld.Symbol_Height * view.Ref.Attributes.Scale * 1.4;

			foreach (x_Weld weld in weldList)
			{
				Point mid = x_Math.Translate.PointNew(weld.MiddlePoint, weld.DirOut, 0.1);
				Point end = x_Math.Translate.PointNew(mid, weld.DirOut, lenSymbol);
				// Z values of 1 and -1 make every box span the same depth, so collisions are
				// judged in the view plane only.
				mid.Z = 1;
				end.Z = -1;
				x_AABB item = new x_AABB(end, mid, weld.MiddlePoint.Z, weld);
				bool isAdd = true;
				foreach (x_AABB item2 in aabbList)
				{
					if (item.IsCollide(item2))
					{
						// When two boxes collide, the one whose weld middle lies higher in Z
						// survives; only the first colliding box is compared.
						if (item.Z > item2.Z)
						{
							item2.Copy(item);
						}
						isAdd = false;
						break;
					}
				}
				if (isAdd)
				{
					aabbList.Add(item);
				}
			}


			List<x_Weld> list = new List<x_Weld>();
			foreach (x_AABB item in aabbList)
			{
				list.Add(item.Weld);
			}
			return list;
		}

		//-----------------------------------------------------
		//-----------------------------------------------------
		public static int CalcHideParts(List<Solid> solidList, Point m1, Point m2, int stopCount)
		{
			int count = 0;
			foreach (Solid solid in solidList)
			{
				if (solid.Intersect(m1, m2).Count > 0)
				{
					count++;
				}
				// Counting stops at stopCount, so callers only learn whether the count reached
				// that limit, not the full number of solids.
				if (count == stopCount)
				{
					// Прерывание цикла
					// Если есть хоть одно пересечение с объектом,
					// это условие выполнится 1 раз
					return count;
				}
			}
			return count;
		}
	}
}
