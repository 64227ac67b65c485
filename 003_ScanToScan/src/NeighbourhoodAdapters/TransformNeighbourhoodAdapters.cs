/*
 * Wraps neighbourhood operations as F# sequence and function objects, and declares two small data
 * classes. NeighbourhoodSequence is a lazy sequence that yields a single TransformNeighbourhood.
 * IntersectFunction intersects two neighbourhoods, and CreateSimpleFunction turns an
 * OreienetdCorrespondence into a neighbourhood through a captured CompatableCollection.
 * Correspondence pairs two coordinates, and OrientedPoint holds a point with two local axis
 * vectors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using ScanToScan;

namespace NeighbourhoodAdapters
{
  internal static class TransformNeighbourhoodAdapters
  {
    [Serializable, CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class NeighbourhoodSequence : GeneratedSequenceBase<TransformNeighbourhood>
    {
      public TransformNeighbourhood @this;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int ProgramCounter;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public TransformNeighbourhood current;
      internal NeighbourhoodSequence(TransformNeighbourhood @this, int programCounter, TransformNeighbourhood current)
      {
        this.@this = @this;
        this.ProgramCounter = programCounter;
        this.current = current;
      }
      public override int GenerateNext(ref IEnumerable<TransformNeighbourhood> next)
      {
        // ProgramCounter is a small state machine: state 0 yields @this and moves to 1, state 1
        // moves to 2 and ends, and state 2 stays ended. A fresh enumerator therefore produces
        // exactly one element.
        switch (this.ProgramCounter)
        {
          case 1:
            this.ProgramCounter = 2;
            this.current = null;
            return 0;
          case 2:
            this.current = null;
            return 0;
          default:
            this.ProgramCounter = 1;
            this.current = this.@this;
            // Returning 1 reports that current holds a new element; returning 0 reports the end of
            // the sequence.
            return 1;
        }
      }
      public override void Close()
      {
        // Jumping straight to state 2 makes any later GenerateNext call report the end.
        this.ProgramCounter = 2;
      }
      public override bool CheckClose
      {
        get
        {
          // No state holds resources that need releasing, so every branch returns false.
          switch (this.ProgramCounter)
          {
            case 1:
              return false;
            case 2:
              return false;
            default:
              return false;
          }
        }
      }
      [DebuggerNonUserCode]
      public override TransformNeighbourhood LastGenerated
      {
        get
        {
          return this.current;
        }
      }
      [DebuggerNonUserCode]
      public override IEnumerator<TransformNeighbourhood> GetFreshEnumerator()
      {
        // Each enumeration starts from state 0, so it yields @this again regardless of this
        // instance's position.
        return new NeighbourhoodSequence(this.@this, 0, null);
      }
    }
    [Serializable]
    internal sealed class IntersectFunction : OptimizedClosures.FSharpFunc<TransformNeighbourhood, TransformNeighbourhood, TransformNeighbourhood>
    {
      [DebuggerNonUserCode]
      internal IntersectFunction()
      {
      }
      public override TransformNeighbourhood Invoke(TransformNeighbourhood arg00, TransformNeighbourhood arg10)
      {
        // The first argument's Intersect is called with the second as its parameter.
        return arg00.Intersect(arg10);
      }
      /// <summary>
      /// The function holds no state, so one shared instance serves every caller.
      /// </summary>
      internal static readonly IntersectFunction Instance = new IntersectFunction();
    }
    [Serializable]
    internal sealed class CreateSimpleFunction : FSharpFunc<OreienetdCorrespondence, TransformNeighbourhood>
    {
      public CompatableCollection @this;
      internal CreateSimpleFunction(CompatableCollection @this)
      {
        this.@this = @this;
      }
      public override TransformNeighbourhood Invoke(OreienetdCorrespondence cor)
      {
        // Creation is delegated to the collection captured at construction.
        return this.@this.createSimple(cor);
      }
    }
  }
}

namespace ScanToScan
{
  [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
  public class Correspondence
  {
    internal PointsLib.I3DCoordinate second;
    internal PointsLib.I3DCoordinate first;
    internal Correspondence(PointsLib.I3DCoordinate first, PointsLib.I3DCoordinate second)
    {
      this.first = first;
      this.second = second;
    }
  }

  [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
  public class OrientedPoint
  {
    /// <summary>
    /// No constructor is declared, so these fields keep their default values until they are
    /// assigned.
    /// </summary>
    internal PointsLib.I3DCoordinate point;
    internal MathsLib.Vector3d localYHat;
    internal MathsLib.Vector3d localXHat;
  }
}
