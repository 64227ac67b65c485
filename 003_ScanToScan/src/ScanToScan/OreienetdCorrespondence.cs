/*
 * Pairs two oriented points, keeps a penalty with them, and builds a rigid transform from the
 * positions and local axes of both points. AngleIncompatability scores how far two
 * correspondences' transforms disagree in rotation.
 */
using Microsoft.FSharp.Core;
using PointsLib;
using PointsLib.Maths;
using System;

namespace ScanToScan
{
  [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
  public class OreienetdCorrespondence
  {

    public RigidTransform Transform
    {
      get
    {
        return RigidTransform.FromPointsWithOrientations(
        first.point, first.localXHat, first.localYHat,
        second.point, second.localXHat, second.localYHat
      );
  }
    }

    internal OrientedPoint second;

    internal double penalty;

    internal OrientedPoint first;

    public double AngleIncompatability(OreienetdCorrespondence other)
{
       var thing = this;

      // Composes this transform with the inverse of the other's and returns the absolute rotation
      // angle in radians. Both transforms are rebuilt on each call.
      var t = thing.Transform.Compose(other.Transform.Inverse());
      var r = t.Rotation.Angle(); 
      var r2 = r; 
      return Math.Abs(r2.InRadians);
    }
  }
}
