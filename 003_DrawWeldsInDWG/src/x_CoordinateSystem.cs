/*
 * Keeps its own copy of an origin and three axis vectors, built from a part, a Tekla coordinate
 * system, explicit vectors or another instance. Every constructor funnels into Consructor, which
 * copies each input, so later changes to the source objects do not reach this one. When only X and
 * Y are given, Z is their cross product.
 */
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace DrawWeldsInDWG {
  internal class x_CoordinateSystem {
    private Point fld_origin;
    private Vector fld_axisOX;
    private Vector fld_axisOY;
    private Vector fld_axisOZ;


    public Point Origin {
      get { return this.fld_origin; }
    }
    public Vector AxisOX {
      get { return this.fld_axisOX; }
      // The axis setters store the given vector object itself, unlike the constructors, which
      // copy.
      set { this.fld_axisOX = value; }
    }
    public Vector AxisOY {
      get { return this.fld_axisOY; }
      set { this.fld_axisOY = value; }
    }
    public Vector AxisOZ {
      get { return this.fld_axisOZ; }
      set { this.fld_axisOZ = value; }
    }


    #region Constructors for x_CoordinateSystem

    public x_CoordinateSystem( Part part ) {
      CoordinateSystem coorSys = part.GetCoordinateSystem();
      this.Consructor( coorSys.Origin, coorSys.AxisX, coorSys.AxisY );
    }

    public x_CoordinateSystem( CoordinateSystem coordSystem ) {
      this.Consructor( coordSystem.Origin, coordSystem.AxisX, coordSystem.AxisY );
    }

    public x_CoordinateSystem( Point origin, Vector OX, Vector OY ) {
      this.Consructor( origin, OX, OY );
    }

    /// <summary>
    /// Takes the other instance's Z as it is instead of recomputing it from X and Y.
    /// </summary>
    public x_CoordinateSystem( x_CoordinateSystem obj ) {
      this.Consructor( obj.Origin, obj.AxisOX, obj.AxisOY, obj.AxisOZ );
    }

    /// <summary>
    /// Z = ox × oy, so ox (1,0,0) and oy (0,1,0) give (0,0,1). The axes are neither normalized nor
    /// checked for being perpendicular.
    /// </summary>
    private void Consructor( Point origin, Vector ox, Vector oy ) {
      this.Consructor( origin, ox, oy, ox.Cross( oy ) );
    }

    private void Consructor( Point origin, Vector ox, Vector oy, Vector oz ) {
      this.fld_origin = new Point( origin );
      this.fld_axisOX = new Vector( ox.X, ox.Y, ox.Z );
      this.fld_axisOY = new Vector( oy.X, oy.Y, oy.Z );
      this.fld_axisOZ = new Vector( oz.X, oz.Y, oz.Z );
    }
    #endregion

    public void Interchange() {
    }

    /// <summary>
    /// Replaces only the origin, with a copy of the point; the axes stay as they are.
    /// </summary>
    public void MoveToPoint( Point point ) {
      this.fld_origin = new Point( point.X, point.Y, point.Z );
    }

  }
}
