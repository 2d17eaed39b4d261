/*
 * Factory helpers that return new Tekla geometry objects, copied coordinate by coordinate from
 * their inputs. The results can therefore be moved or changed without touching the sources.
 * Overloads convert between Point, ContourPoint, Vector, Line, LineSegment, GeometricPlane and
 * CoordinateSystem, and build direction vectors as end minus begin.
 */
using System;
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace DrawWeldsInDWG {
  internal static class x_New {

    #region Point
    /// <summary>
    /// Drops the chamfer and keeps only the coordinates.
    /// </summary>
    public static Point Point( ContourPoint point ) {
      return new Point( point.X, point.Y, point.Z );
    }
    public static Point Point( Point point ) {
      return new Point( point.X, point.Y, point.Z );
    }
    /// <summary>
    /// Reads the vector's components as a position from the global origin.
    /// </summary>
    public static Point Point( Vector vector ) {
      return new Point( vector.X, vector.Y, vector.Z );
    }
    #endregion
    #region ContourPoint

    /// <summary>
    /// Always returns a new Chamfer. A null ch leaves that chamfer at its constructor defaults;
    /// otherwise type, X, Y, DZ1 and DZ2 are copied, so the result shares no chamfer object with
    /// the input.
    /// </summary>
    public static ContourPoint ContourPoint( Point p, Chamfer ch ) {
      Chamfer cont_ch = new Chamfer();
      if ( ch != null ) {
        cont_ch.Type = ch.Type;
        cont_ch.X = ch.X;
        cont_ch.Y = ch.Y;
        cont_ch.DZ1 = ch.DZ1;
        cont_ch.DZ2 = ch.DZ2;
      }
      Point point = Point( p );
      return new ContourPoint( point, cont_ch );
    }
    /// <summary>
    /// Copies both the coordinates and the chamfer fields.
    /// </summary>
    public static ContourPoint ContourPoint( ContourPoint cp ) {
      return ContourPoint( new Point( cp.X, cp.Y, cp.Z ), cp.Chamfer );
    }

    /// <summary>
    /// Gives an explicit no-chamfer setting with every size set to zero, without relying on
    /// constructor defaults.
    /// </summary>
    public static Chamfer Chamfer( ) {
      return new Chamfer( ) { Type = Tekla.Structures.Model.Chamfer.ChamferTypeEnum.CHAMFER_NONE,
        X = 0, Y = 0, DZ1=0, DZ2=0
      };
    }

    #endregion
    #region GeometricPlane

    /// <summary>
    /// Copies origin and normal separately, so the new plane shares no objects with the old one.
    /// </summary>
    public static GeometricPlane GeometricPlane( GeometricPlane plane ) {
      return new GeometricPlane( new Point( plane.Origin.X, plane.Origin.Y, plane.Origin.Z ),
        new Vector( plane.Normal.X, plane.Normal.Y, plane.Normal.Z ) );
    }

    public static GeometricPlane GeometricPlane( Point origin, Vector normal ) {
      return new GeometricPlane( new Point( origin.X, origin.Y, origin.Z ),
        new Vector( normal.X, normal.Y, normal.Z ) );
    }

    #endregion
    #region Vector
    public static Vector Vector( Point point ) {
      return new Vector( point.X, point.Y, point.Z );
    }

    public static Vector Vector( Vector vector ) {
      return new Vector( vector.X, vector.Y, vector.Z );
    }
    /// <summary>
    /// Direction from begin to end, not normalized. For example, begin (1,2,3) and end (4,6,3) give
    /// (3,4,0).
    /// </summary>
    public static Vector Vector( Point begin, Point end ) {
      return new Vector( ( end.X - begin.X ),
          ( end.Y - begin.Y ),
                      ( end.Z - begin.Z ) );
    }
    public static Vector Vector( Point begin, ContourPoint end ) {
      return new Vector( ( end.X - begin.X ),
          ( end.Y - begin.Y ),
                      ( end.Z - begin.Z ) );
    }
    public static Vector Vector( ContourPoint begin, ContourPoint end ) {
      return new Vector( ( end.X - begin.X ),
          ( end.Y - begin.Y ),
                      ( end.Z - begin.Z ) );
    }

    #endregion
    #region Line

    /// <summary>
    /// Copies origin and direction so the new line is independent of the source.
    /// </summary>
    public static Line Line( Line line ) {
      return new Line( new Point( line.Origin.X, line.Origin.Y, line.Origin.Z ),
        new Vector( line.Direction.X, line.Direction.Y, line.Direction.Z ) );
    }

    public static Line Line( Point origin, Vector dir ) {
      return new Line( new Point( origin.X, origin.Y, origin.Z ),
        new Vector( dir.X, dir.Y, dir.Z ) );
    }

    /// <summary>
    /// Builds a line through both segment endpoints, using copies of the points.
    /// </summary>
    public static Line Line( LineSegment segment ) {
      return new Line( new Point( segment.Point1.X, segment.Point1.Y, segment.Point1.Z ),
                       new Point( segment.Point2.X, segment.Point2.Y, segment.Point2.Z ) );
    }

    public static Line Line( Point p1, Point p2 ) {
      return new Line( new Point( p1.X, p1.Y, p1.Z ),
                       new Point( p2.X, p2.Y, p2.Z ) );
    }

    public static Line Line( ContourPoint cp1, ContourPoint cp2 ) {
      return new Line( new Point( cp1.X, cp1.Y, cp1.Z ),
                       new Point( cp2.X, cp2.Y, cp2.Z ) );
    }

    #endregion
    #region LineSegment
    public static LineSegment LineSegment( Point p1, Point p2 ) {
      return new LineSegment( x_New.Point( p1 ), x_New.Point( p2 ) );
    }
    public static LineSegment LineSegment( LineSegment segment ) {
      return new LineSegment( x_New.Point( segment.Point1 ),
                              x_New.Point( segment.Point2 ) );
    }
    /// <summary>
    /// Drops chamfers and keeps only the coordinates of both contour points.
    /// </summary>
    public static LineSegment LineSegment( ContourPoint cp1, ContourPoint cp2 ) {
      return new LineSegment( new Point( cp1.X, cp1.Y, cp1.Z ),
                       new Point( cp2.X, cp2.Y, cp2.Z ) );
    }

    /// <summary>
    /// Origin and both axes are copied. No Z axis is set here, and no check is made that the axes
    /// are perpendicular.
    /// </summary>
    public static CoordinateSystem CoordinateSystem( Point origin, Vector axisX, Vector axisY ) {
      return new CoordinateSystem() { Origin = x_New.Point( origin ),
        AxisX = x_New.Vector( axisX ), AxisY = x_New.Vector( axisY ) };
    }

    #endregion
  }
}
