/*
 * Holds correspondences with a rotation limit and a translation limit, and tests another
 * correspondence's transform against the combination of one neighbourhood per stored
 * correspondence. createSimple builds each neighbourhood by passing rotationLimit as the angle and
 * translationLimit as the distance.
 */
using MathsLib;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PointsLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScanToScan
{
  [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
  public class CompatableCollection
  {
    public TransformNeighbourhood Neighbourhood
    {
      get
    {
        // Rebuilt on every access. SeqModule.Reduce throws ArgumentException on an empty sequence,
        // so with no correspondences both this property and IsCompatible fail.
        return SeqModule.Reduce<TransformNeighbourhood>(NeighbourhoodAdapters.TransformNeighbourhoodAdapters.IntersectFunction.Instance, SeqModule.Map<OreienetdCorrespondence, TransformNeighbourhood>(new NeighbourhoodAdapters.TransformNeighbourhoodAdapters.CreateSimpleFunction(this), correspondences));
    }
  }

    public bool IsCompatible(OreienetdCorrespondence cor)
    {
        var self = this;
        var combined = self.Neighbourhood.Contains(cor.Transform);
        return combined;
    }

    internal TransformNeighbourhood createSimple(OreienetdCorrespondence cor)
    {
        return TransformNeighbourhood.NewSimple(cor, rotationLimit, translationLimit);
    }

    internal double translationLimit;

  internal Angle rotationLimit;

  internal IEnumerable<OreienetdCorrespondence> correspondences;
  }
}
