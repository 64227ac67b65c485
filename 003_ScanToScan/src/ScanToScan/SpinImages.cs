/*
 * Builds spin images, which are square grids of doubles that summarise the neighbourhood of a
 * centre point with a normal. Each neighbour is kept only if its normal lies strictly within
 * AngleSupport of the centre's normal. A kept neighbour gets a pair (alpha, beta): alpha is what
 * Lines.distance returns for the line through the centre along its normal, and beta is the
 * displacement projected onto that normal. The pair picks a cell, and a unit weight is split
 * bilinearly over four cells. generate takes neighbours directly, while
 * fromTreeAndNormalsDictionary finds them by KD-tree radius search and looks up their normals.
 * Both allocate a zeroed ImageWidth-by-ImageWidth array and fill it in place through a chain of
 * single-use function objects.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace ScanToScan {
  public static class SpinImages
  {
    /// <summary>
    /// Pairs a centre point with its accumulated image. The array reference is read-only but its
    /// cells are not: splat steps write into the same array that Image returns. Equality and hash
    /// codes read every cell, so they change while the image is filled, and an instance should not
    /// serve as a dictionary key before it is complete.
    /// </summary>
    [Serializable]
    public sealed class SpinImage : IEquatable<SpinImage>, System.Collections.IStructuralEquatable {
      /// <summary>
      /// Centre of the image; its normal is the axis beta is measured along and the reference for
      /// the angle filter.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly SemiOrientedPoint semiOrientedPoint;
      /// <summary>
      /// Indexed [row, column], with row derived from alpha and column from beta; the builders in
      /// this file create it ImageWidth by ImageWidth.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly double[,] imageData;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public SemiOrientedPoint SOP {
        get { return (this).semiOrientedPoint; }
      }

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public double[,] Image {
        get { return (this).imageData; }
      }

      /// <summary>
      /// Stores both arguments as given, with no copy of the array and no check that its size
      /// matches any parameters, so caller and instance share the same cells.
      /// </summary>
      public SpinImage(SemiOrientedPoint sOP, double[,] image) {
              this.semiOrientedPoint = sOP;
              this.imageData = image;
          }
      /// <summary>
      /// Formats the record with F# "%+A" structured printing, which shows field names.
      /// </summary>
      public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SpinImage, string>>(new PrintfFormat<FSharpFunc<SpinImage,string>, Unit, string, string, SpinImage>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Hashes the image contents first, then the centre. Each step adds the field hash and a
      /// fixed constant to the shifted running total, so field order affects the result. Because
      /// cells are hashed, the value changes whenever a splat adds weight.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp) {
        if (this == null) {
          return 0;
        }
        else {
          int num = 0;
          num = -1640531527 + ((LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double[,]>(comp, this.imageData) + ((num << 6) + (num >> 2))));
          num = -1640531527 + ((this.semiOrientedPoint.GetHashCode(comp) + ((num << 6) + (num >> 2))));
          return num;
        }
      }

      public sealed override int GetHashCode() {
        // Delegates to the comparer overload with F#'s default generic equality comparer.
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Compares centres first and the arrays element by element only if the centres match, both
      /// through the supplied comparer; any argument that isn't a SpinImage, including null, gives
      /// false.
      /// </summary>
      public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
        if (this == null) {
          return obj == null;
        }
        else {
          SpinImage other;
          if ((other = (obj as SpinImage)) == null) {
            return false;
          }
          else if (!this.semiOrientedPoint.Equals(other.semiOrientedPoint, comp)) {
            return false;
          }
          else {
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<double[,]>(comp, this.imageData, other.imageData);
          }
        }
      }

      /// <summary>
      /// Typed equality: a null argument gives false; otherwise the centres must match, then the
      /// arrays are compared structurally with F#'s ER semantics, under which a NaN cell equals a
      /// NaN cell.
      /// </summary>
      public bool Equals(SpinImage obj) {
        if (this == null) {
          return obj == null;
        }
        else if (obj == null) {
          return false;
        }
        else if (!this.semiOrientedPoint.Equals(obj.semiOrientedPoint)) {
          return false;
        }
        else {
          return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<double[,]>(this.imageData, obj.imageData);
        }
      }

      /// <summary>
      /// Anything that isn't a SpinImage, null included, is unequal; otherwise the typed overload
      /// decides.
      /// </summary>
      public sealed override bool Equals(object obj) {
        SpinImage other;
        if ((other = (obj as SpinImage)) == null) {
          return false;
        }
        return this.Equals(other);
      }
    }

    /// <summary>
    /// Orders two parameter sets by ImageWidth, then BinSize, then AngleSupport, stopping at the
    /// first field that differs. Example: widths 10 and 12 give a negative result without reading
    /// BinSize. A null second argument returns 1, so a present value sorts after null. The unit
    /// argument is ignored.
    /// </summary>
    internal static int CompareParameters(SpinImageParameters @this, SpinImageParameters obj, Unit unitVar) {
        if (obj != null) {
            int num;
            // Any nonzero sign from the int comparison is returned as is; only a tie moves on to
            // the next field.
            if ((num = Operators.Compare<int>(@this.ImageWidth, obj.ImageWidth)) < 0) {
                return num;
            }
            else if (0 < num) {
                return num;
            }
            else if ((num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, @this.BinSize, obj.BinSize)) < 0) {
                return num;
            }
            else if (0 < num) {
                return num;
            }
            else {
                // AngleSupport decides only when width and bin size are both equal, using its own
                // structural comparison.
                return @this.AngleSupport.CompareTo(obj.AngleSupport, LanguagePrimitives.GenericComparer);
            }
        }
        else {
            return 1;
        }
    }

    /// <summary>
    /// Settings shared by the images of one run: the grid width in cells, the cell size in the
    /// units of the point coordinates, and the widest normal angle a neighbour may have. The window
    /// spans alpha in [0, ImageWidth*BinSize) and beta in [-ImageWidth*BinSize/2,
    /// ImageWidth*BinSize/2]. Example: width 10 and bin 0.5 give alpha in [0, 5) and beta in [-2.5,
    /// 2.5].
    /// </summary>
    [Serializable]
    public sealed class SpinImageParameters : IComparable<SpinImageParameters>, IComparable, System.Collections.IStructuralComparable, IEquatable<SpinImageParameters>, System.Collections.IStructuralEquatable {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly int pixelCount;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly double binWidth;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly MathsLib.Angle supportAngle;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public int ImageWidth {
        get { return (this).pixelCount; }
      }

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public double BinSize {
        get { return (this).binWidth; }
      }

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public MathsLib.Angle AngleSupport {
        get { return (this).supportAngle; }
      }

      /// <summary>
      /// Stores values unchecked; a negative ImageWidth would throw when an image array of that
      /// size is allocated.
      /// </summary>
      public SpinImageParameters(int imageWidth, double binSize, MathsLib.Angle angleSupport) {
              this.pixelCount = imageWidth;
              this.binWidth = binSize;
              this.supportAngle = angleSupport;
          }
      public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SpinImageParameters, string>>(new PrintfFormat<FSharpFunc<SpinImageParameters,string>, Unit, string, string, SpinImageParameters>("%+A")).Invoke(this);
      }

      /// <summary>
      /// A null argument sorts before this instance; the field order is in CompareParameters.
      /// </summary>
      public int CompareTo(SpinImageParameters obj) {
        if (this == null) {
          return obj == null ? 0 : -1;
        }
        else {
          return CompareParameters(this, obj, null);
        }
      }
      /// <summary>
      /// Casts directly, so an argument of another type throws InvalidCastException, while null
      /// reaches the typed overload and compares as smaller.
      /// </summary>
      public int CompareTo(object obj) {
        return CompareTo((SpinImageParameters) obj);
      }

      /// <summary>
      /// Same field order as CompareParameters, but BinSize and AngleSupport go through the
      /// supplied comparer instead of the default one.
      /// </summary>
      public int CompareTo(object obj, System.Collections.IComparer comp) {
        SpinImageParameters other = (SpinImageParameters) obj;
        if (this == null) {
          return obj == null ? 0 : -1;
        }
        else if (other == null) {
          return 1;
        }
        else {
          int num;
          if ((num = Operators.Compare<int>(this.ImageWidth, other.ImageWidth)) < 0) {
            return num;
          }
          else if (0 < num) {
            return num;
          }
          else if ((num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, this.BinSize, other.BinSize)) < 0) {
            return num;
          }
          else if (0 < num) {
            return num;
          }
          else {
            return this.AngleSupport.CompareTo(other.AngleSupport, comp);
          }
        }
      }

      /// <summary>
      /// Mixes AngleSupport, then BinSize, then ImageWidth. Each step adds the field hash and a
      /// fixed constant to the shifted running total, and ImageWidth contributes its raw int value.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp) {
        if (this == null) {
          return 0;
        }
        else {
          int num = 0;
          num = -1640531527 + (this.supportAngle.GetHashCode(comp) + ((num << 6) + (num >> 2)));
          num = -1640531527 + ((LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.BinSize) + ((num << 6) + (num >> 2))));
          num = -1640531527 + ((this.ImageWidth + ((num << 6) + (num >> 2))));
          return num;
        }
      }

      /// <summary>
      /// Delegates to the comparer overload with F#'s default generic equality comparer.
      /// </summary>
      public sealed override int GetHashCode() {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Checks ImageWidth, BinSize and AngleSupport in that order. BinSize uses the plain !=
      /// operator, so here a NaN BinSize never equals another NaN.
      /// </summary>
      public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
        if (this == null) {
          return obj == null;
        }
        else {
          SpinImageParameters other;
          if ((other = (obj as SpinImageParameters)) == null) {
            return false;
          }
          else if (this.ImageWidth != other.ImageWidth) {
            return false;
          }
          else if (this.BinSize != other.BinSize) {
            return false;
          }
          else if (!this.AngleSupport.Equals(other.AngleSupport, comp)) {
            return false;
          }
          else {
            return true;
          }
        }
      }

      /// <summary>
      /// Typed equality; a NaN BinSize on both sides counts as equal here, unlike in Equals(object,
      /// comparer).
      /// </summary>
      public bool Equals(SpinImageParameters obj) {
        if (this == null) {
          return obj == null;
        }
        else if (obj == null) {
          return false;
        }
        else if (this.ImageWidth != obj.ImageWidth) {
          return false;
        }
        else if (!(this.BinSize == obj.BinSize || (double.IsNaN(this.BinSize) && double.IsNaN(obj.BinSize)))) {
          return false;
        }
        else if (!this.AngleSupport.Equals(obj.AngleSupport)) {
          return false;
        }
        else {
          return true;
        }
      }

      public sealed override bool Equals(object obj) {
        SpinImageParameters other;
        if ((other = (obj as SpinImageParameters)) == null) {
          return false;
        }
        return this.Equals(other);
      }
    }
    /// <summary>
    /// Adds a point given directly as (alpha, beta). Alpha must lie in [0, W*B) and beta in
    /// [-W*B/2, W*B/2], or nothing is written. Cell indices come from truncating alpha/B and (beta
    /// + W*B/2)/B; both are non-negative when in range, so truncation acts as flooring.
    /// </summary>
    internal static void addPointAt(SpinImageParameters parameters, double[,] image, double alphabeta_0, double alphabeta_1) {
      FSharpOption<Tuple<int, int>> pixelIndex = (alphabeta_0 >= 0.0 && alphabeta_0 < (parameters.ImageWidth * parameters.BinSize) && alphabeta_1 >= (-0.5 * parameters.ImageWidth * parameters.BinSize) && alphabeta_1 <= (0.5 * parameters.ImageWidth * parameters.BinSize)) ? FSharpOption<Tuple<int, int>>.Some(new Tuple<int, int>((int) (alphabeta_0 / parameters.BinSize), (int) ((alphabeta_1 + 0.5 * parameters.ImageWidth * parameters.BinSize) / parameters.BinSize))) : null;
      // The fractional part of the cell coordinate, in [0, 1), is how far the point sits past the
      // cell's lower edge, and it becomes the next row's share. It is computed even for
      // out-of-range points but then unused.
      double alphaFraction = alphabeta_0 / parameters.BinSize - Math.Floor(alphabeta_0 / parameters.BinSize);
      // Same for beta after shifting by half the window so columns start at 0. Example: W 10, B
      // 0.5 and beta 0.3 give (0.3 + 2.5)/0.5 = 5.6, so column 5 with fraction 0.6.
      double betaFraction = (alphabeta_1 + 0.5 * parameters.ImageWidth * parameters.BinSize) / parameters.BinSize - Math.Floor((alphabeta_1 + 0.5 * parameters.ImageWidth * parameters.BinSize) / parameters.BinSize);
      // pixelIndex must be present, because the splat reads pixelIndex.Value without checking.
      if (pixelIndex != null) {
        new BilinearSplatAtPoint(parameters, image, pixelIndex, alphaFraction, betaFraction).Invoke(null);
      }
    }

    /// <summary>
    /// Spreads one unit of weight over the 2x2 block whose top-left is pixelIndex. Each weight is a
    /// product of fraction or (1 - fraction) on each axis, so the four shares sum to 1. Example:
    /// row 2, column 5, alphaFraction 0.4 and betaFraction 0.6 add 0.24 to [2,5], 0.16 to [3,5],
    /// 0.36 to [2,6] and 0.24 to [3,6]. The other three bilinear classes do the same arithmetic, so
    /// a change to the weighting must be made in each for the entry points to agree.
    /// </summary>
    [Serializable]
    internal sealed class BilinearSplatAtPoint : FSharpFunc<Unit, Unit> {
      public SpinImageParameters parameters;

      /// <summary>
      /// Written in place; whoever holds this array reference sees the added weight.
      /// </summary>
      public double[,] image;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<Tuple<int, int>> pixelIndex;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public double alphaFraction;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public double betaFraction;

      [System.Diagnostics.DebuggerNonUserCode]
      internal BilinearSplatAtPoint(SpinImageParameters parameters, double[,] image, FSharpOption<Tuple<int, int>> pixelIndex, double alphaFraction, double betaFraction) {
        this.parameters = parameters;
        this.image = image;
        this.pixelIndex = pixelIndex;
        this.alphaFraction = alphaFraction;
        this.betaFraction = betaFraction;
      }

      public override Unit Invoke(Unit unitVar) {
        // Item2, from beta, picks the column; Item1, from alpha, picks the row.
        int column = this.pixelIndex.Value.Item2;
        int row = this.pixelIndex.Value.Item1;
        double weight = (1.0 - this.alphaFraction) * (1.0 - this.betaFraction);
        // Each of the four writes is bounds-checked on its own, so a cell off the grid simply
        // loses its share. With W 10 and row 9, the row+1 shares are dropped and the image gains
        // only (1 - alphaFraction) in total. When beta equals the top of the window exactly, the
        // column index is W and all four checks fail, so the point adds nothing.
        if (0 <= row && row < this.parameters.ImageWidth && 0 <= column && column < this.parameters.ImageWidth) {
          this.image[row, column] = this.image[row, column] + weight;
        }
        // The next cell along alpha takes the alphaFraction share.
        int nextRow = 1 + row;
        weight = this.alphaFraction * (1.0 - this.betaFraction);
        if (0 <= nextRow && nextRow < this.parameters.ImageWidth && 0 <= column && column < this.parameters.ImageWidth) {
          this.image[nextRow, column] = this.image[nextRow, column] + weight;
        }
        // The next cell along beta takes the betaFraction share.
        int nextColumn = 1 + column;
        weight = (1.0 - this.alphaFraction) * this.betaFraction;
        if (0 <= row && row < this.parameters.ImageWidth && 0 <= nextColumn && nextColumn < this.parameters.ImageWidth) {
          this.image[row, nextColumn] = this.image[row, nextColumn] + weight;
        }
        // The diagonal cell takes the product of both fractions.
        weight = this.alphaFraction * this.betaFraction;
        if (0 <= nextRow && nextRow < this.parameters.ImageWidth && 0 <= nextColumn && nextColumn < this.parameters.ImageWidth) {
          this.image[nextRow, nextColumn] = this.image[nextRow, nextColumn] + weight;
        }
        // Returns F# unit, which is represented as null.
        return null;
      }
    }

    /// <summary>
    /// Adds one more neighbour to an existing spin image, measuring against that image's stored
    /// centre, so repeated calls accumulate into the same array. The neighbour is kept only when
    /// the angle between its normal and the centre normal is strictly below AngleSupport.
    /// </summary>
    internal static void addSOP(SpinImageParameters parameters, SpinImage spIm, SemiOrientedPoint anSOP) {
      MathsLib.Vector3d normal = anSOP.normalVector;
      PointsLib.I3DCoordinate point = anSOP.coordinate;
      if ((double) normal.AngleBetween(spIm.SOP.normalVector) < (double) parameters.AngleSupport) {
          new SplatSopOntoSpinImage(parameters, spIm, point).Invoke(null);
      }
    }

    /// <summary>
    /// Computes the neighbour's (alpha, beta) relative to the spin image's stored centre, then
    /// hands the cell and fractions to BilinearSplatFromSop; points outside the window are skipped.
    /// </summary>
    [Serializable]
    internal sealed class SplatSopOntoSpinImage : FSharpFunc<Unit, Unit> {
      public SpinImageParameters parameters;

      public SpinImage spinImage;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public PointsLib.I3DCoordinate point;

      [System.Diagnostics.DebuggerNonUserCode]
      internal SplatSopOntoSpinImage(SpinImageParameters parameters, SpinImage spinImage, PointsLib.I3DCoordinate point) {
        this.parameters = parameters;
        this.spinImage = spinImage;
        this.point = point;
      }

      public override Unit Invoke(Unit unitVar) {
        double[,] image = this.spinImage.Image;
        SemiOrientedPoint centre = this.spinImage.SOP;
        // Alpha is whatever Lines.distance gives for the neighbour and the line through the centre
        // along its normal; it selects the row.
        double alpha = PointsLib.Lines.distance<PointsLib.I3DCoordinate>(new PointsLib.Line(centre.coordinate, centre.normalVector), this.point);
        // Beta projects the centre-to-point displacement onto the normal, so points on the
        // normal's side land in columns above W/2. It equals a true signed distance only when the
        // normal has unit length.
        double beta = PointsLib.CoordinateExtensionsFSharp.DisplacementToPoint(centre.coordinate, this.point).Dot(centre.normalVector);
        // Range test and cell indices work as in addPointAt; the upper alpha bound is exclusive
        // while the upper beta bound is inclusive.
        FSharpOption<Tuple<int, int>> pixelIndex = (alpha >= 0.0 && alpha < (this.parameters.ImageWidth * this.parameters.BinSize) && beta >= (-0.5 * this.parameters.ImageWidth * this.parameters.BinSize) && beta <= (0.5 * this.parameters.ImageWidth * this.parameters.BinSize)) ? FSharpOption<Tuple<int, int>>.Some(new Tuple<int, int>((int) (alpha / this.parameters.BinSize), (int) ((beta + 0.5 * this.parameters.ImageWidth * this.parameters.BinSize) / this.parameters.BinSize))) : null;
        double alphaFraction = alpha / this.parameters.BinSize - Math.Floor(alpha / this.parameters.BinSize);
        double betaFraction = (beta + 0.5 * this.parameters.ImageWidth * this.parameters.BinSize) / this.parameters.BinSize - Math.Floor((beta + 0.5 * this.parameters.ImageWidth * this.parameters.BinSize) / this.parameters.BinSize);
        if (pixelIndex != null) {
            // The splat writes into the array obtained from spinImage.Image, so the update is
            // visible through the SpinImage itself.
            return new BilinearSplatFromSop(this.parameters, image, pixelIndex, alphaFraction, betaFraction).Invoke(null);
        }
        else {
            return null;
        }
      }
    }

    /// <summary>
    /// Four-cell weighting for the addSOP path, with the same arithmetic as BilinearSplatAtPoint.
    /// </summary>
    [Serializable]
    internal sealed class BilinearSplatFromSop : FSharpFunc<Unit, Unit> {
      public SpinImageParameters parameters;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public double[,] image;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<Tuple<int, int>> pixelIndex;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public double alphaFraction;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public double betaFraction;

      [System.Diagnostics.DebuggerNonUserCode]
      internal BilinearSplatFromSop(SpinImageParameters parameters, double[,] image, FSharpOption<Tuple<int, int>> pixelIndex, double alphaFraction, double betaFraction) {
        this.parameters = parameters;
        this.image = image;
        this.pixelIndex = pixelIndex;
        this.alphaFraction = alphaFraction;
        this.betaFraction = betaFraction;
      }

      public override Unit Invoke(Unit unitVar) {
        int column = this.pixelIndex.Value.Item2;
        int row = this.pixelIndex.Value.Item1;
        double weight = (1.0 - this.alphaFraction) * (1.0 - this.betaFraction);
        if (0 <= row && row < this.parameters.ImageWidth && 0 <= column && column < this.parameters.ImageWidth) {
          this.image[row, column] = this.image[row, column] + weight;
        }
        int nextRow = 1 + row;
        weight = this.alphaFraction * (1.0 - this.betaFraction);
        if (0 <= nextRow && nextRow < this.parameters.ImageWidth && 0 <= column && column < this.parameters.ImageWidth) {
          this.image[nextRow, column] = this.image[nextRow, column] + weight;
        }
        int nextColumn = 1 + column;
        weight = (1.0 - this.alphaFraction) * this.betaFraction;
        if (0 <= row && row < this.parameters.ImageWidth && 0 <= nextColumn && nextColumn < this.parameters.ImageWidth) {
          this.image[row, nextColumn] = this.image[row, nextColumn] + weight;
        }
        weight = this.alphaFraction * this.betaFraction;
        if (0 <= nextRow && nextRow < this.parameters.ImageWidth && 0 <= nextColumn && nextColumn < this.parameters.ImageWidth) {
          this.image[nextRow, nextColumn] = this.image[nextRow, nextColumn] + weight;
        }
        return null;
      }
    }

    /// <summary>
    /// Per-element multiplier for a two-index map: returns x times the other image's value at the
    /// same [i, j]. The other array must be at least as large in both dimensions as the one being
    /// mapped, or indexing throws IndexOutOfRangeException.
    /// </summary>
    [Serializable]
    internal sealed class MultiplyByOtherImage : OptimizedClosures.FSharpFunc<int, int, double, double> {
      public double[,] otherIm;

      [System.Diagnostics.DebuggerNonUserCode]
      internal MultiplyByOtherImage(double[,] otherIm) {
        this.otherIm = otherIm;
      }

      public override double Invoke(int i, int j, double x) {
        return x * this.otherIm[i, j];
      }
    }

    /// <summary>
    /// Squares its argument; the shared Instance avoids allocating a new function object for each
    /// use.
    /// </summary>
    [Serializable]
    internal sealed class SquareDouble : FSharpFunc<double, double> {
      [System.Diagnostics.DebuggerNonUserCode]
      internal SquareDouble() {
      }

      public override double Invoke(double x) {
        return x * x;
      }
      internal static readonly SquareDouble Instance = new SquareDouble();
    }

    /// <summary>
    /// Same squaring as SquareDouble, with its own shared Instance.
    /// </summary>
    [Serializable]
    internal sealed class SquareDoubleAlt : FSharpFunc<double, double> {
      [System.Diagnostics.DebuggerNonUserCode]
      internal SquareDoubleAlt() {
      }

      public override double Invoke(double x) {
        return x * x;
      }
      internal static readonly SquareDoubleAlt Instance = new SquareDoubleAlt();
    }

    /// <summary>
    /// Pixel mask: returns 1 when both images have a magnitude above 1e-10 at [i, j], else 0.
    /// Taking the smaller of the two magnitudes lets one threshold test cover both. Both fields
    /// must be set before Invoke, since the class has no constructor that takes them.
    /// </summary>
    [Serializable]
    internal sealed class BothNonZeroPixelTest : OptimizedClosures.FSharpFunc<int, int, int> {
      public SpinImage @this;

      public SpinImage other;

      public override int Invoke(int i, int j) {
        double magnitude = Math.Abs(this.@this.Image[i, j]);
        return Math.Min(magnitude, Math.Abs(this.other.Image[i, j])) > 1E-10 ? 1 : 0;
      }
    }

    /// <summary>
    /// Builds a spin image from a ready set of neighbours. It allocates a zeroed W-by-W array, then
    /// visits each neighbour in enumeration order, filtering by normal angle and splatting the ones
    /// that pass. An empty neighbour sequence returns an all-zero image. The centre itself adds
    /// weight only if it also appears among the neighbours.
    /// </summary>
    public static SpinImage generate(SpinImageParameters parameters, System.Collections.Generic.IEnumerable<SemiOrientedPoint> orientedNeighbours, SemiOrientedPoint centre) {
      SpinImage result = new SpinImage(centre, new double[parameters.ImageWidth, parameters.ImageWidth]);
      // SeqModule.Iterate enumerates the sequence once, so a lazy sequence is evaluated here. Any
      // exception it raises escapes with the image partly filled.
      SeqModule.Iterate<SemiOrientedPoint>(new NeighbourSopHandler(parameters, centre, result), orientedNeighbours);
      return result;
    }

    /// <summary>
    /// Four-cell weighting for the generate path, with the same arithmetic as BilinearSplatAtPoint.
    /// </summary>
    [Serializable]
    internal sealed class BilinearSplatFromCentre : FSharpFunc<Unit, Unit> {
      public SpinImageParameters parameters;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public double[,] image;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<Tuple<int, int>> pixelIndex;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public double alphaFraction;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public double betaFraction;

      [System.Diagnostics.DebuggerNonUserCode]
      internal BilinearSplatFromCentre(SpinImageParameters parameters, double[,] image, FSharpOption<Tuple<int, int>> pixelIndex, double alphaFraction, double betaFraction) {
        this.parameters = parameters;
        this.image = image;
        this.pixelIndex = pixelIndex;
        this.alphaFraction = alphaFraction;
        this.betaFraction = betaFraction;
      }

      public override Unit Invoke(Unit unitVar) {
        int column = this.pixelIndex.Value.Item2;
        int row = this.pixelIndex.Value.Item1;
        double weight = (1.0 - this.alphaFraction) * (1.0 - this.betaFraction);
        if (0 <= row && row < this.parameters.ImageWidth && 0 <= column && column < this.parameters.ImageWidth) {
          this.image[row, column] = this.image[row, column] + weight;
        }
        int nextRow = 1 + row;
        weight = this.alphaFraction * (1.0 - this.betaFraction);
        if (0 <= nextRow && nextRow < this.parameters.ImageWidth && 0 <= column && column < this.parameters.ImageWidth) {
          this.image[nextRow, column] = this.image[nextRow, column] + weight;
        }
        int nextColumn = 1 + column;
        weight = (1.0 - this.alphaFraction) * this.betaFraction;
        if (0 <= row && row < this.parameters.ImageWidth && 0 <= nextColumn && nextColumn < this.parameters.ImageWidth) {
          this.image[row, nextColumn] = this.image[row, nextColumn] + weight;
        }
        weight = this.alphaFraction * this.betaFraction;
        if (0 <= nextRow && nextRow < this.parameters.ImageWidth && 0 <= nextColumn && nextColumn < this.parameters.ImageWidth) {
          this.image[nextRow, nextColumn] = this.image[nextRow, nextColumn] + weight;
        }
        return null;
      }
    }

    /// <summary>
    /// Computes one neighbour's (alpha, beta) relative to the centre captured from generate, and
    /// splats it if it falls inside the window. On this path centre and result.SOP are the same
    /// object, so either gives the same coordinates.
    /// </summary>
    [Serializable]
    internal sealed class CentreNeighbourSplat : FSharpFunc<Unit, Unit> {
      public SpinImageParameters parameters;

      public SemiOrientedPoint centre;

      public SpinImage result;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public PointsLib.I3DCoordinate point;

      [System.Diagnostics.DebuggerNonUserCode]
      internal CentreNeighbourSplat(SpinImageParameters parameters, SemiOrientedPoint centre, SpinImage result, PointsLib.I3DCoordinate point) {
        this.parameters = parameters;
        this.centre = centre;
        this.result = result;
        this.point = point;
      }

      public override Unit Invoke(Unit unitVar) {
        double[,] image = this.result.Image;
        double alpha = PointsLib.Lines.distance<PointsLib.I3DCoordinate>(new PointsLib.Line(this.centre.coordinate, this.centre.normalVector), this.point);
        double beta = PointsLib.CoordinateExtensionsFSharp.DisplacementToPoint(this.centre.coordinate, this.point).Dot(this.centre.normalVector);
        // Out-of-window points give no index, and the step returns without touching the image.
        FSharpOption<Tuple<int, int>> pixelIndex = (alpha >= 0.0 && alpha < (this.parameters.ImageWidth * this.parameters.BinSize) && beta >= (-0.5 * this.parameters.ImageWidth * this.parameters.BinSize) && beta <= (0.5 * this.parameters.ImageWidth * this.parameters.BinSize)) ? FSharpOption<Tuple<int, int>>.Some(new Tuple<int, int>((int) (alpha / this.parameters.BinSize), (int) ((beta + 0.5 * this.parameters.ImageWidth * this.parameters.BinSize) / this.parameters.BinSize))) : null;
        double alphaFraction = alpha / this.parameters.BinSize - Math.Floor(alpha / this.parameters.BinSize);
        double betaFraction = (beta + 0.5 * this.parameters.ImageWidth * this.parameters.BinSize) / this.parameters.BinSize - Math.Floor((beta + 0.5 * this.parameters.ImageWidth * this.parameters.BinSize) / this.parameters.BinSize);
        if (pixelIndex != null) {
            return new BilinearSplatFromCentre(this.parameters, image, pixelIndex, alphaFraction, betaFraction).Invoke(null);
        }
        else {
            return null;
        }
      }
    }

    /// <summary>
    /// Per-neighbour step of generate: applies the angle filter against the centre normal, then
    /// defers to CentreNeighbourSplat; a rejected neighbour leaves the image unchanged.
    /// </summary>
    [Serializable]
    internal sealed class NeighbourSopHandler : FSharpFunc<SemiOrientedPoint, Unit> {
      public SpinImageParameters parameters;

      public SemiOrientedPoint centre;

      public SpinImage result;

      [System.Diagnostics.DebuggerNonUserCode]
      internal NeighbourSopHandler(SpinImageParameters parameters, SemiOrientedPoint centre, SpinImage result) {
        this.parameters = parameters;
        this.centre = centre;
        this.result = result;
      }

      public override Unit Invoke(SemiOrientedPoint anSOP) {
        MathsLib.Vector3d normal = anSOP.normalVector;
        PointsLib.I3DCoordinate point = anSOP.coordinate;
        if ((double) normal.AngleBetween(this.centre.normalVector) < (double) this.parameters.AngleSupport) {
            return new CentreNeighbourSplat(this.parameters, this.centre, this.result, point).Invoke(null);
        }
        else {
            return null;
        }
      }
    }

    /// <summary>
    /// Turns a coordinate from the tree search into a point with its normal by dictionary lookup. A
    /// coordinate missing from the dictionary throws ArgumentException instead of being skipped, so
    /// the dictionary must hold a normal for every point the search can return.
    /// </summary>
    [Serializable]
    internal sealed class SopFromNormalsLookup : FSharpFunc<PointsLib.I3DCoordinate, SemiOrientedPoint> {
      public PointsLib.CoordinateDictionaryByValue<MathsLib.Vector3d> normals;

      [System.Diagnostics.DebuggerNonUserCode]
      internal SopFromNormalsLookup(PointsLib.CoordinateDictionaryByValue<MathsLib.Vector3d> normals) {
        this.normals = normals;
      }

      public override SemiOrientedPoint Invoke(PointsLib.I3DCoordinate point) {
        // TryGetValue returns (found, value) as a tuple; the value is meaningful only when found
        // is true.
        Tuple<bool, MathsLib.Vector3d> lookup = this.normals.TryGetValue(point);
        if (lookup.Item1) {
          return new SemiOrientedPoint(point, lookup.Item2);
        }
        else {
          throw new ArgumentException("All points used in FromTreeAndNormalDictionary have to be in the dictionary");
        }
      }
    }

    /// <summary>
    /// Builds a spin image around one point of a KD-tree, with normals taken from a dictionary
    /// keyed by coordinate value. It runs a radius search and looks up the centre's normal. It then
    /// lazily maps neighbours to points with normals and applies the same angle filter and splat as
    /// generate. It throws ArgumentException if the centre or any visited neighbour lacks a normal.
    /// </summary>
    public static SpinImage fromTreeAndNormalsDictionary(SpinImageParameters parameters, PointsLib.DataStructures.KDTree<PointsLib.I3DCoordinate> tree, PointsLib.CoordinateDictionaryByValue<MathsLib.Vector3d> normals, PointsLib.I3DCoordinate centrepoint) {
      // The radius must reach every point that can land in the window. If alpha and beta are the
      // perpendicular and along-normal parts of the displacement, the farthest corner is at about
      // 1.118*W*B, inside sqrt(2)*W*B, which is about 1.414*W*B. Example: W 10 and B 0.5 give a
      // radius of about 7.07 against a corner at about 5.59. Points between the two are fetched
      // but fall outside the window and are skipped.
      double radius = Math.Sqrt(2.0) * parameters.ImageWidth * parameters.BinSize;
      FSharpList<PointsLib.I3DCoordinate> neighbours = tree.RadiusCartesian(radius, centrepoint);
      SemiOrientedPoint centre;
      // The centre's normal is looked up before any image is allocated, so a missing centre fails
      // before any splatting.
      Tuple<bool, MathsLib.Vector3d> lookup = normals.TryGetValue(centrepoint);
      SemiOrientedPoint centreSop;
      if (lookup.Item1) {
           centreSop = new SemiOrientedPoint(centrepoint, lookup.Item2);
      }
      else {
           throw new ArgumentException("All points used in FromTreeAndNormalDictionary have to be in the dictionary");
      }
      centre = centreSop;
      // SeqModule.Map is lazy: the lookups run during the Iterate call below, one per neighbour. A
      // missing neighbour normal therefore throws midway through filling the image, and that image
      // is then not returned.
      System.Collections.Generic.IEnumerable<SemiOrientedPoint> neighbourSops = SeqModule.Map<PointsLib.I3DCoordinate, SemiOrientedPoint>(new SopFromNormalsLookup(normals), (neighbours));
      SpinImage result = new SpinImage(centre, new double[parameters.ImageWidth, parameters.ImageWidth]);
      // If the radius search returns the centre itself and it passes the angle filter, its beta is
      // 0. That maps to column W/2, truncated, with fraction 0.5 when W is odd.
      SeqModule.Iterate<SemiOrientedPoint>(new DictionarySopHandler(parameters, centre, result), (neighbourSops));
      return result;
    }

    /// <summary>
    /// Four-cell weighting for the dictionary path, with the same arithmetic as
    /// BilinearSplatAtPoint.
    /// </summary>
    [Serializable]
    internal sealed class BilinearSplatForDictionary : FSharpFunc<Unit, Unit> {
      public SpinImageParameters parameters;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public double[,] image;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<Tuple<int, int>> pixelIndex;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public double alphaFraction;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public double betaFraction;

      [System.Diagnostics.DebuggerNonUserCode]
      internal BilinearSplatForDictionary(SpinImageParameters parameters, double[,] image, FSharpOption<Tuple<int, int>> pixelIndex, double alphaFraction, double betaFraction) {
        this.parameters = parameters;
        this.image = image;
        this.pixelIndex = pixelIndex;
        this.alphaFraction = alphaFraction;
        this.betaFraction = betaFraction;
      }

      public override Unit Invoke(Unit unitVar) {
        int column = this.pixelIndex.Value.Item2;
        int row = this.pixelIndex.Value.Item1;
        double weight = (1.0 - this.alphaFraction) * (1.0 - this.betaFraction);
        if (0 <= row && row < this.parameters.ImageWidth && 0 <= column && column < this.parameters.ImageWidth) {
          this.image[row, column] = this.image[row, column] + weight;
        }
        int nextRow = 1 + row;
        weight = this.alphaFraction * (1.0 - this.betaFraction);
        if (0 <= nextRow && nextRow < this.parameters.ImageWidth && 0 <= column && column < this.parameters.ImageWidth) {
          this.image[nextRow, column] = this.image[nextRow, column] + weight;
        }
        int nextColumn = 1 + column;
        weight = (1.0 - this.alphaFraction) * this.betaFraction;
        if (0 <= row && row < this.parameters.ImageWidth && 0 <= nextColumn && nextColumn < this.parameters.ImageWidth) {
          this.image[row, nextColumn] = this.image[row, nextColumn] + weight;
        }
        weight = this.alphaFraction * this.betaFraction;
        if (0 <= nextRow && nextRow < this.parameters.ImageWidth && 0 <= nextColumn && nextColumn < this.parameters.ImageWidth) {
          this.image[nextRow, nextColumn] = this.image[nextRow, nextColumn] + weight;
        }
        return null;
      }
    }

    /// <summary>
    /// Computes (alpha, beta) relative to the centre whose normal came from the dictionary, and
    /// splats the point if it falls inside the window.
    /// </summary>
    [Serializable]
    internal sealed class DictionaryNeighbourSplat : FSharpFunc<Unit, Unit> {
      public SpinImageParameters parameters;

      public SemiOrientedPoint centre;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public SpinImage result;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public PointsLib.I3DCoordinate point;

      [System.Diagnostics.DebuggerNonUserCode]
      internal DictionaryNeighbourSplat(SpinImageParameters parameters, SemiOrientedPoint centre, SpinImage result, PointsLib.I3DCoordinate point) {
        this.parameters = parameters;
        this.centre = centre;
        this.result = result;
        this.point = point;
      }

      public override Unit Invoke(Unit unitVar) {
        double[,] image = this.result.Image;
        double alpha = PointsLib.Lines.distance<PointsLib.I3DCoordinate>(new PointsLib.Line(this.centre.coordinate, this.centre.normalVector), this.point);
        double beta = PointsLib.CoordinateExtensionsFSharp.DisplacementToPoint(this.centre.coordinate, this.point).Dot(this.centre.normalVector);
        FSharpOption<Tuple<int, int>> pixelIndex = (alpha >= 0.0 && alpha < (this.parameters.ImageWidth * this.parameters.BinSize) && beta >= (-0.5 * this.parameters.ImageWidth * this.parameters.BinSize) && beta <= (0.5 * this.parameters.ImageWidth * this.parameters.BinSize)) ? FSharpOption<Tuple<int, int>>.Some(new Tuple<int, int>((int) (alpha / this.parameters.BinSize), (int) ((beta + 0.5 * this.parameters.ImageWidth * this.parameters.BinSize) / this.parameters.BinSize))) : null;
        double alphaFraction = alpha / this.parameters.BinSize - Math.Floor(alpha / this.parameters.BinSize);
        double betaFraction = (beta + 0.5 * this.parameters.ImageWidth * this.parameters.BinSize) / this.parameters.BinSize - Math.Floor((beta + 0.5 * this.parameters.ImageWidth * this.parameters.BinSize) / this.parameters.BinSize);
        if (pixelIndex != null) {
            return new BilinearSplatForDictionary(this.parameters, image, pixelIndex, alphaFraction, betaFraction).Invoke(null);
        }
        else {
            return null;
        }
      }
    }

    /// <summary>
    /// Per-neighbour step of fromTreeAndNormalsDictionary: applies the angle filter against the
    /// centre normal, then defers to DictionaryNeighbourSplat; a rejected neighbour leaves the
    /// image unchanged.
    /// </summary>
    [Serializable]
    internal sealed class DictionarySopHandler : FSharpFunc<SemiOrientedPoint, Unit> {
      public SpinImageParameters parameters;

      public SemiOrientedPoint centre;

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public SpinImage result;

      [System.Diagnostics.DebuggerNonUserCode]
      internal DictionarySopHandler(SpinImageParameters parameters, SemiOrientedPoint centre, SpinImage result) {
        this.parameters = parameters;
        this.centre = centre;
        this.result = result;
      }

      public override Unit Invoke(SemiOrientedPoint anSOP) {
        MathsLib.Vector3d normal = anSOP.normalVector;
        PointsLib.I3DCoordinate point = anSOP.coordinate;
        if ((double) normal.AngleBetween(this.centre.normalVector) < (double) this.parameters.AngleSupport) {
            return new DictionaryNeighbourSplat(this.parameters, this.centre, this.result, point).Invoke(null);
        }
        else {
            return null;
        }
      }
    }

  }
}
