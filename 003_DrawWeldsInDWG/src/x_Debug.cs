/*
 * Debugging helpers that show values in message boxes and make geometry visible by inserting
 * objects into the Tekla model. A point becomes a sphere-profile beam, a line becomes a thin round
 * beam, and planes and polygons become plates; text is drawn through GraphicsDrawer. The many
 * DrawVector and DrawLine overloads all end in DrawLine(Point, Point, string). Objects are
 * inserted one by one, and no call here commits model changes.
 */
using System;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using System.Windows.Forms;
using Tekla.Structures.Model.UI;


namespace DrawWeldsInDWG {
  internal static class x_Debug {

    #region ShowMessage

    /// <summary>
    /// Checks for null first, then tries each known geometry type in turn and falls back to
    /// ToString. A List&lt;Point&gt; is shown one point per line, each prefixed by its index
    /// starting at 0.
    /// </summary>
    public static void ShowMessage( object obj ) {
      if ( obj == null ) {
        MessageBox.Show( "null" );
        return;
      }

      Line line = obj as Line;
      if ( line != null ) {
        MessageBox.Show( "origin: " + line.Origin + "   dir: " + line.Direction );
        return;
      }

      LineSegment line2 = obj as LineSegment;
      if ( line2 != null ) {
        MessageBox.Show( "p1: " + line2.Point1 + "   p2: " + line2.Point2 );
        return;
      }

      GeometricPlane plane = obj as GeometricPlane;
      if ( plane != null ) {
        MessageBox.Show( "origin: " + plane.Origin + "   normal: " + plane.Normal );
        return;
      }

      List<Point> list = obj as List<Point>;
      if ( list != null ) {
        string str = "";
        int i = 0;
        foreach ( Point p in list ) {
          str += i.ToString() + ":  " + p + "\n";
          i++;
        }
        MessageBox.Show( str );
        return;
      }

      MessageBox.Show( obj.ToString() );
      return;
    }

    public static void ShowMessage( string str ) {
      MessageBox.Show( str );
    }

    public static void ShowList( List<ContourPoint> list ) {
    }
    #endregion

    /// <summary>
    /// Builds a beam of length 2r along global Z, centred on the point. With r = 1 the profile
    /// string is "SPHERE2", so the model shows a small ball named msg.
    /// </summary>
    public static void DrawPoint( Point point, string msg ) {
      double r = 1;
      Vector dir = new Vector( 0, 0, 1 );
      Point p1 = x_Math.Translate.PointNew( point, dir, r );
      Point p2 = x_Math.Translate.PointNew( point, dir, -r );

      Beam beam = new Beam( p1, p2 );
      beam.Profile.ProfileString = "SPHERE" + ( 2 * r ).ToString();
      beam.Name = msg;
      beam.Position.Depth = Position.DepthEnum.MIDDLE;
      beam.Position.Plane = Position.PlaneEnum.MIDDLE;
      beam.Position.Rotation = Position.RotationEnum.TOP;
      beam.Class = "2";
      beam.Insert();
    }

    public static void DrawVector( Point p1 ) {
      DrawLine( new Point( 0, 0, 0 ), p1 );
    }
    /// <summary>
    /// Translate.Point is used only for its effect on p1 and its result is not assigned, so p0 is
    /// copied first to keep the caller's point in place.
    /// </summary>
    public static void DrawVector( Point p0, Vector dir ) {
      double l = 100;
      Point p1 = x_New.Point( p0 );
      x_Math.Translate.Point( p1, dir, l );
      DrawLine( p0, p1 );
    }
    /// <summary>
    /// Uses a default length of 50.
    /// </summary>
    public static void DrawVector( Point p0, Vector dir, string msg ) {
      DrawVector( p0, dir, 50, msg );
    }
    public static void DrawVector( Point p0, Vector dir, double len, string msg ) {
      Point p1 = x_New.Point( p0 );
      x_Math.Translate.Point( p1, dir, len );
      DrawLine( p0, p1, msg );
    }
    /// <summary>
    /// Draws from the global origin to p1, showing p1 as a position vector.
    /// </summary>
    public static void DrawVector( Point p1, string msg ) {
      DrawLine( new Point( 0, 0, 0 ), p1, msg );
    }
    public static void DrawLine( Line line ) {
      DrawLine( line, "" );
    }
    public static void DrawLine( Point p1, Point p2 ) {
      DrawLine( p1, p2, "" );
    }
    public static void DrawLine( Point p, Vector vector, string msg ) {
      Point p1 = x_Math.Translate.PointNew( p, vector, 100 );
      DrawLine( p, p1, msg );
    }
    /// <summary>
    /// Projects the point onto the line and draws 1000 units from that foot along the line's
    /// direction.
    /// </summary>
    public static void DrawLine( Point point, Line line, string msg ) {
      Point p = Projection.PointToLine( point, line );
      Point p1 = x_Math.Translate.PointNew( p, line.Direction, 1000 );
      DrawLine( p, p1, msg );
    }
    /// <summary>
    /// Draws 100 units from the line's origin along its direction.
    /// </summary>
    public static void DrawLine( Line line, string msg ) {
      Point p1 = line.Origin;
      Point p2 = x_Math.Translate.PointNew( p1, line.Direction, 100 );
      DrawLine( p1, p2, msg );
    }
    public static void DrawLine( LineSegment segmet, string msg ) {
      Point p1 = segmet.Point1;
      Point p2 = segmet.Point2;
      DrawLine( p1, p2, msg );
    }
    /// <summary>
    /// Goes through the three-argument DrawVector, so each axis is 50 long. The overload below uses
    /// 20.
    /// </summary>
    public static void DrawCoordSys( Point origin, CoordinateSystem coordSys ) {
      x_CoordinateSystem coordSystem = new x_CoordinateSystem( coordSys );
      DrawVector( origin, coordSystem.AxisOX, "OX" );
      DrawVector( origin, coordSystem.AxisOY, "OY" );
      DrawVector( origin, coordSystem.AxisOZ, "OZ" );
    }
    public static void DrawCoordSys( Point origin, x_CoordinateSystem coordSys ) {
      DrawVector( origin, coordSys.AxisOX, 20, "OX" );
      DrawVector( origin, coordSys.AxisOY, 20, "OY" );
      DrawVector( origin, coordSys.AxisOZ, 20, "OZ" );
    }
    /// <summary>
    /// Every line drawn by this class ends here. A D1 beam with middle depth and middle plane keeps
    /// its axis on the p1–p2 segment; it gets class "2" and the name msg.
    /// </summary>
    public static void DrawLine( Point p1, Point p2, string msg ) {
      Beam beam = new Beam( p1, p2 );
      beam.Profile.ProfileString = "D1";
      beam.Name = msg;
      beam.Position.Depth = Position.DepthEnum.MIDDLE;
      beam.Position.Plane = Position.PlaneEnum.MIDDLE;
      beam.Position.Rotation = Position.RotationEnum.TOP;
      beam.Class = "2";
      beam.Insert();
    }
    public static void DrawText( string text, Point point ) {
      // Draws the text in black at the point.
      new GraphicsDrawer().DrawText( point, text, new Color( 0, 0, 0 ) );
    }
    public static void DrawText( string text, ContourPoint point ) {
      DrawText( text, new Point( point.X, point.Y, point.Z ) );
    }
    #region Experiment
    /// <summary>
    /// Builds a 200 × 200 square around the projection of origin onto the plane. p is moved half
    /// the size along both in-plane axes to become one corner, and p1 to p3 walk the other three
    /// corners. The normal is then drawn from that corner, because p was changed in place.
    /// </summary>
    public static void DrawPlane( Point origin, GeometricPlane plane, string msg ) {
      Vector x = null;
      Vector y = null;
      x_Math.Vector.GetOrtogonalVectors( out x, out y, plane.Normal );
      double eps = 200;
      Point p = Projection.PointToPlane( origin, plane );
      x_Math.Translate.Point( p, x, eps / 2 );
      x_Math.Translate.Point( p, y, eps / 2 );
      Point p1 = x_Math.Translate.PointNew( p, x, -eps );
      Point p2 = x_Math.Translate.PointNew( p1, y, -eps );
      Point p3 = x_Math.Translate.PointNew( p2, x, eps );
      InsertPlate( p, p1, p2, p3, msg );
      DrawVector( p, plane.Normal, msg );
    }
    /// <summary>
    /// Uses the same corner walk as DrawPlane, with side a = 200 centred on p, along the given
    /// directions.
    /// </summary>
    private static void DrawPlate( Vector dirX, Vector dirY, Point p, string msg ) {
      double a = 200;
      Point p1 = x_Math.Translate.PointNew( p, dirX, a / 2 );
      x_Math.Translate.Point( p1, dirY, a / 2 );
      Point p2 = x_Math.Translate.PointNew( p1, dirX, -a );
      Point p3 = x_Math.Translate.PointNew( p2, dirY, -a );
      Point p4 = x_Math.Translate.PointNew( p3, dirX, a );
      InsertPlate( p1, p2, p3, p4, msg );
    }

    /// <summary>
    /// Fewer than three points cannot form a contour, so nothing is inserted. Each element is cast
    /// to Point, and any other element type throws InvalidCastException.
    /// </summary>
    public static void DrawPlate( System.Collections.ArrayList pointList, string msg ) {
      if ( pointList.Count < 3 ) return;
      ContourPlate cp = new ContourPlate();
      foreach ( Point p in pointList )
        cp.Contour.AddContourPoint( new ContourPoint( p, null ) );

      cp.Position.Depth = Position.DepthEnum.MIDDLE;
      cp.Position.DepthOffset = 0;
      cp.Profile.ProfileString = "PL1";
      cp.Name = msg;
      cp.Insert();
    }

    public static void DrawPlate( List<Point> pointList, string msg ) {
      if ( pointList.Count < 3 ) return;
      ContourPlate cp = new ContourPlate();
      foreach ( Point p in pointList )
        cp.Contour.AddContourPoint( new ContourPoint( p, null ) );

      cp.Position.Depth = Position.DepthEnum.MIDDLE;
      cp.Position.DepthOffset = 0;
      cp.Profile.ProfileString = "PL1";
      cp.Name = msg;
      cp.Insert();
    }

    /// <summary>
    /// Adds the caller's ContourPoint objects themselves, so their chamfers carry over to the
    /// plate.
    /// </summary>
    public static void DrawPlate( List<ContourPoint> pointList, string msg ) {
      if ( pointList.Count < 3 ) return;
      ContourPlate cp = new ContourPlate();
      foreach ( ContourPoint p in pointList )
        cp.Contour.AddContourPoint( p );

      cp.Position.Depth = Position.DepthEnum.MIDDLE;
      cp.Position.DepthOffset = 0;
      cp.Profile.ProfileString = "PL1";
      cp.Name = msg;
      cp.Insert();
    }

    #endregion
    /// <summary>
    /// The points are added in the order given, so they have to trace the outline in sequence.
    /// </summary>
    private static void InsertPlate( Point p1, Point p2, Point p3, Point p4, string msg ) {
      ContourPlate plate = new ContourPlate();
      ContourPoint cp1 = new ContourPoint( p1, null );
      ContourPoint cp2 = new ContourPoint( p2, null );
      ContourPoint cp3 = new ContourPoint( p3, null );
      ContourPoint cp4 = new ContourPoint( p4, null );
      plate.Contour.AddContourPoint( cp1 );
      plate.Contour.AddContourPoint( cp2 );
      plate.Contour.AddContourPoint( cp3 );
      plate.Contour.AddContourPoint( cp4 );
      plate.Position.Depth = Position.DepthEnum.MIDDLE;
      plate.Position.DepthOffset = 0;
      plate.Profile.ProfileString = "PL1";
      plate.Name = msg;
      plate.Insert();
    }

  }
}
