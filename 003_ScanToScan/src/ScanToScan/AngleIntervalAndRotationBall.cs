/*
 * Models angular intervals and balls of rotations. An interval is either the shared Empty case or
 * a NonEmpty pair of start and end angles. A NonEmpty whose start is not below its end is read as
 * wrapping past a full turn, which Contains handles by lifting the end by 2π. Equality, hashing
 * and ordering all use the same pattern: first the case tag (Empty 0, NonEmpty 1), then the start
 * angle and then the end angle. Intersect handles the Empty and clear-cut cases itself and passes
 * the rest to AngleIntervalHelpers.IntersectIntervals.
 */
namespace ScanToScan
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using System.Diagnostics;
	using MathsLib;
	using Microsoft.FSharp.Core;
	using NeighbourhoodAdapters;

	/// <summary>
	/// Instances are built through Empty, NewNonEmpty or Create; the base constructor is internal,
	/// so code outside the assembly cannot add cases.
	/// </summary>
	[Serializable, CompilationMapping(SourceConstructFlags.SumType), DebuggerDisplay("{__DebugDisplay(),nq}")]
	public abstract class AngleInterval : IEquatable<AngleInterval>, IStructuralEquatable, IComparable<AngleInterval>, IComparable, IStructuralComparable
	{
		/// <summary>
		/// The one instance returned by every read of Empty; IsEmpty and the equality members still
		/// test by type, so any _Empty instance counts as empty.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never), CompilerGenerated]
		internal readonly static AngleInterval _unique_Empty = new AngleInterval._Empty();

		[DebuggerNonUserCode]
		internal AngleInterval()
		{
		}

		[CompilationMapping(SourceConstructFlags.UnionCase, 0), DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
		public static AngleInterval Empty
		{
			get
			{
				return AngleInterval._unique_Empty;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
		public bool IsEmpty
		{
			[DebuggerNonUserCode]
			get
			{
				return this is AngleInterval._Empty;
			}
		}

		/// <summary>
		/// No ordering check is made: a start above the end is accepted and later read by Contains
		/// as an interval that wraps through 2π.
		/// </summary>
		[CompilationMapping(SourceConstructFlags.UnionCase, 1)]
		public static AngleInterval NewNonEmpty(Angle item1, Angle item2)
		{
			return new AngleInterval.NonEmpty(item1, item2);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
		public bool IsNonEmpty
		{
			[DebuggerNonUserCode]
			get
			{
				return this is AngleInterval.NonEmpty;
			}
		}

		/// <summary>
		/// 0 for Empty and 1 for NonEmpty; CompareTo, Equals and GetHashCode work out the same
		/// numbers inline.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
		public int Tag
		{
			[DebuggerNonUserCode]
			get
			{
				int result;
				if (this is AngleInterval.NonEmpty)
				{
					result = 1;
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		[SpecialName, DebuggerNonUserCode]
		internal object __DebugDisplay()
		{
			// Uses the F# structured %A formatter, as ToString does, with its own format flags for
			// the debugger display.
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<AngleInterval, string>>(new PrintfFormat<FSharpFunc<AngleInterval, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
		}

		public override string ToString()
		{
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<AngleInterval, string>>(new PrintfFormat<FSharpFunc<AngleInterval, string>, Unit, string, string, AngleInterval>("%+A")).Invoke(this);
		}

		/// <summary>
		/// Orders Empty before any NonEmpty, then NonEmpty values by start angle and, on a tie, by
		/// end angle with the generic comparer; a null argument sorts below this instance.
		/// </summary>
		public int CompareTo(AngleInterval obj)
		{
			int result;
			if (this != null)
			{
				if (obj != null)
				{
					int num;
					if (this is AngleInterval.NonEmpty)
					{
						num = 1;
					}
					else
					{
						num = 0;
					}
					int num2;
					if (obj is AngleInterval.NonEmpty)
					{
						num2 = 1;
					}
					else
					{
						num2 = 0;
					}
					if (num == num2)
					{
						if (this is AngleInterval.NonEmpty)
						{
							AngleInterval.NonEmpty nonEmpty = (AngleInterval.NonEmpty)this;
							AngleInterval.NonEmpty nonEmpty2 = (AngleInterval.NonEmpty)obj;
							int num3 = nonEmpty.item1.CompareTo(nonEmpty2.item1, LanguagePrimitives.GenericComparer);
							if (num3 < 0)
							{
								result = num3;
							}
							else
							{
								if (num3 > 0)
								{
									result = num3;
								}
								else
								{
									result = nonEmpty.item2.CompareTo(nonEmpty2.item2, LanguagePrimitives.GenericComparer);
								}
							}
						}
						else
						{
							result = 0;
						}
					}
					else
					{
						// The tags differ, so this gives 1 - 0 = 1 when this is NonEmpty and 0 - 1
						// = -1 when it is Empty.
						result = num - num2;
					}
				}
				else
				{
					result = 1;
				}
			}
			else
			{
				if (obj != null)
				{
					result = -1;
				}
				else
				{
					result = 0;
				}
			}
			return result;
		}

		public int CompareTo(object obj)
		{
			// The explicit cast throws InvalidCastException for an object that is not an
			// AngleInterval; a null passes through and yields 1.
			return this.CompareTo((AngleInterval)obj);
		}

		/// <summary>
		/// Same ordering as CompareTo(AngleInterval), but the angle comparisons go through the
		/// supplied comparer for structural comparison.
		/// </summary>
		public int CompareTo(object obj, IComparer comp)
		{
			AngleInterval angleInterval = (AngleInterval)obj;
			int result;
			if (this != null)
			{
				if ((AngleInterval)obj != null)
				{
					int num;
					if (this is AngleInterval.NonEmpty)
					{
						num = 1;
					}
					else
					{
						num = 0;
					}
					int num2;
					if (angleInterval is AngleInterval.NonEmpty)
					{
						num2 = 1;
					}
					else
					{
						num2 = 0;
					}
					if (num == num2)
					{
						if (this is AngleInterval.NonEmpty)
						{
							AngleInterval.NonEmpty nonEmpty = (AngleInterval.NonEmpty)this;
							AngleInterval.NonEmpty nonEmpty2 = (AngleInterval.NonEmpty)angleInterval;
							int num3 = nonEmpty.item1.CompareTo(nonEmpty2.item1, comp);
							if (num3 < 0)
							{
								result = num3;
							}
							else
							{
								if (num3 > 0)
								{
									result = num3;
								}
								else
								{
									result = nonEmpty.item2.CompareTo(nonEmpty2.item2, comp);
								}
							}
						}
						else
						{
							result = 0;
						}
					}
					else
					{
						result = num - num2;
					}
				}
				else
				{
					result = 1;
				}
			}
			else
			{
				if ((AngleInterval)obj != null)
				{
					result = -1;
				}
				else
				{
					result = 0;
				}
			}
			return result;
		}

		/// <summary>
		/// Empty hashes to 0. NonEmpty starts from 1 and folds in item2's hash, then item1's. Each
		/// round shifts and adds the running value, so swapping the two angles changes the hash.
		/// </summary>
		public int GetHashCode(IEqualityComparer comp)
		{
			int result;
			if (this != null)
			{
				int num = 0;
				if (this is AngleInterval.NonEmpty)
				{
					AngleInterval.NonEmpty nonEmpty = (AngleInterval.NonEmpty)this;
					num = 1;
					num = -1640531527 + (nonEmpty.item2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
					num = -1640531527 + (nonEmpty.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
					result = num;
				}
				else
				{
					// Reached only for Empty, so this always evaluates to the tag 0.
					AngleInterval angleInterval = this;
					if (angleInterval is AngleInterval.NonEmpty)
					{
						result = 1;
					}
					else
					{
						result = 0;
					}
				}
			}
			else
			{
				result = 0;
			}
			return result;
		}

		public sealed override int GetHashCode()
		{
			return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}

		/// <summary>
		/// A null or non-AngleInterval obj gives false and two Empty values give true. Two NonEmpty
		/// values must match on both angles under comp.
		/// </summary>
		public bool Equals(object obj, IEqualityComparer comp)
		{
			bool result;
			if (this != null)
			{
				AngleInterval angleInterval = obj as AngleInterval;
				if (angleInterval != null)
				{
					int num;
					if (this is AngleInterval.NonEmpty)
					{
						num = 1;
					}
					else
					{
						num = 0;
					}
					int num2;
					if (angleInterval is AngleInterval.NonEmpty)
					{
						num2 = 1;
					}
					else
					{
						num2 = 0;
					}
					if (num == num2)
					{
						if (this is AngleInterval.NonEmpty)
						{
							AngleInterval.NonEmpty nonEmpty = (AngleInterval.NonEmpty)this;
							AngleInterval.NonEmpty nonEmpty2 = (AngleInterval.NonEmpty)angleInterval;
							if (nonEmpty.item1.Equals(nonEmpty2.item1, comp))
							{
								result = nonEmpty.item2.Equals(nonEmpty2.item2, comp);
							}
							else
							{
								result = false;
							}
						}
						else
						{
							result = true;
						}
					}
					else
					{
						result = false;
					}
				}
				else
				{
					result = false;
				}
			}
			else
			{
				result = (obj == null);
			}
			return result;
		}

		/// <summary>
		/// Returns false for Empty. When the start is strictly below the end, the test is the
		/// closed range start ≤ angle ≤ end in radians; otherwise the interval runs from the start
		/// across 2π to end + 2π.
		/// </summary>
		public bool Contains(Angle angle)
		{
			bool result;
			if (this is AngleInterval.NonEmpty)
			{
				AngleInterval.NonEmpty nonEmpty = (AngleInterval.NonEmpty)this;
				Angle item = nonEmpty.item1;
				Angle item2 = nonEmpty.item2;
				// A strict test: equal start and end fall into the wrapping branch, which covers
				// the whole span from start to start + 2π.
				if (item.InRadians < item2.InRadians)
				{
					item = nonEmpty.item1;
					item2 = nonEmpty.item2;
					if (item.InRadians <= angle.InRadians)
					{
						result = (angle.InRadians <= item2.InRadians);
					}
					else
					{
						result = false;
					}
				}
				else
				{
					if (this is AngleInterval.NonEmpty)
					{
						AngleInterval.NonEmpty nonEmpty2 = (AngleInterval.NonEmpty)this;
						item = nonEmpty2.item1;
						item2 = nonEmpty2.item2;
						// The upper bound of the wrapped range. For start 5 and end 1 rad the
						// range is [5, 7.283]. Angle 5.5 passes directly, angle 0.5 passes after
						// lifting to 6.783, and angle 3 fails both as 3 and as 9.283.
						double num = item2.InRadians + 2 * Math.PI;
						item = nonEmpty2.item1;
						if (item.InRadians <= angle.InRadians)
						{
							if (angle.InRadians <= num)
							{
								result = true;
								return result;
							}
						}
						// A second try for angles below the start: lifting the angle by one turn
						// catches the part of the interval beyond 2π.
						item = nonEmpty2.item1;
						if (item.InRadians <= angle.InRadians + 2 * Math.PI)
						{
							result = (angle.InRadians + 2 * Math.PI <= num);
						}
						else
						{
							result = false;
						}
					}
					else
					{
						throw new MatchFailureException("D:\\Analysis\\Source\\FSharpLibraries\\ScanToScan\\RotationCube.fs", 11, 14);
					}
				}
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Empty on either side gives Empty. Otherwise the three distances below are all measured
		/// with AngleIntervalHelpers.AngularDistance from this interval's start.
		/// </summary>
		public AngleInterval Intersect(AngleInterval other)
		{
			AngleInterval result;
			if (other is AngleInterval.NonEmpty)
			{
				AngleInterval.NonEmpty nonEmpty = (AngleInterval.NonEmpty)other;
				if (this is AngleInterval.NonEmpty)
				{
					AngleInterval.NonEmpty nonEmpty2 = (AngleInterval.NonEmpty)this;
					Angle item = nonEmpty.item1;
					Angle item2 = nonEmpty.item2;
					Angle item3 = nonEmpty2.item1;
					Angle item4 = nonEmpty2.item2;
					// num is this interval's own extent from its start to its end; num2 and num3
					// place other's start and end from the same origin.
					double num = AngleIntervalHelpers.AngularDistance(item3, item4);
					double num2 = AngleIntervalHelpers.AngularDistance(item3, item);
					double num3 = AngleIntervalHelpers.AngularDistance(item3, item2);
					// Other's start lies at or beyond this interval's extent and its end lies
					// further still, so the result is Empty; for example, num = 1, num2 = 2, num3
					// = 3 gives Empty.
					if (num <= num2)
					{
						if (num2 <= num3)
						{
							result = AngleInterval.Empty;
							return result;
						}
					}
					// Other's end lies at or beyond this interval's extent while its start lies
					// further than its end, so this is returned unchanged; for example, num = 1,
					// num3 = 2, num2 = 3 returns this.
					if (num <= num3)
					{
						if (num3 < num2)
						{
							result = this;
							return result;
						}
					}
					// The remaining cases go to the helper with all four endpoints and the three
					// distances already computed.
					result = AngleIntervalHelpers.IntersectIntervals(other, item, item2, item3, item4, num, num2, num3, null);
				}
				else
				{
					result = AngleInterval.Empty;
				}
			}
			else
			{
				result = AngleInterval.Empty;
			}
			return result;
		}

		/// <summary>
		/// Wraps both numbers with the Angle constructor and builds a NonEmpty without ordering
		/// them, so Create(5, 1) makes a wrapping interval.
		/// </summary>
		public static AngleInterval Create(double a, double b)
		{
			Angle item = new Angle(a);
			Angle item2 = new Angle(b);
			return AngleInterval.NewNonEmpty(item, item2);
		}

		/// <summary>
		/// Same rules as Equals(object, IEqualityComparer), but the angles are compared with their
		/// own Equals.
		/// </summary>
		public bool Equals(AngleInterval obj)
		{
			bool result;
			if (this != null)
			{
				if (obj != null)
				{
					int num;
					if (this is AngleInterval.NonEmpty)
					{
						num = 1;
					}
					else
					{
						num = 0;
					}
					int num2;
					if (obj is AngleInterval.NonEmpty)
					{
						num2 = 1;
					}
					else
					{
						num2 = 0;
					}
					if (num == num2)
					{
						if (this is AngleInterval.NonEmpty)
						{
							AngleInterval.NonEmpty nonEmpty = (AngleInterval.NonEmpty)this;
							AngleInterval.NonEmpty nonEmpty2 = (AngleInterval.NonEmpty)obj;
							if (nonEmpty.item1.Equals(nonEmpty2.item1))
							{
								result = nonEmpty.item2.Equals(nonEmpty2.item2);
							}
							else
							{
								result = false;
							}
						}
						else
						{
							result = true;
						}
					}
					else
					{
						result = false;
					}
				}
				else
				{
					result = false;
				}
			}
			else
			{
				result = (obj == null);
			}
			return result;
		}

		/// <summary>
		/// A null or non-AngleInterval argument gives false without reaching the typed overload.
		/// </summary>
		public sealed override bool Equals(object obj)
		{
			AngleInterval angleInterval = obj as AngleInterval;
			bool result;
			if (angleInterval != null)
			{
				result = this.Equals(angleInterval);
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// The Empty case carries no data, and all its instances compare and hash equal.
		/// </summary>
		[Serializable, SpecialName, DebuggerDisplay("{__DebugDisplay(),nq}"), DebuggerTypeProxy(typeof(AngleInterval.EmptyDebugView))]
		internal class _Empty : AngleInterval
		{
			[DebuggerNonUserCode]
			internal _Empty()
			{
			}
		}

		/// <summary>
		/// Holds the start (item1) and end (item2) in readonly fields, so an interval never changes
		/// after it is built.
		/// </summary>
		[Serializable, SpecialName, DebuggerDisplay("{__DebugDisplay(),nq}"), DebuggerTypeProxy(typeof(AngleInterval.NonEmptyDebugView))]
		public class NonEmpty : AngleInterval
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never), CompilerGenerated]
			internal readonly Angle item1;

			[DebuggerBrowsable(DebuggerBrowsableState.Never), CompilerGenerated]
			internal readonly Angle item2;

			[DebuggerNonUserCode]
			internal NonEmpty(Angle item1, Angle item2)
			{
				this.item1 = item1;
				this.item2 = item2;
			}

			[CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
			public Angle Item1
			{
				[DebuggerNonUserCode]
				get
				{
					return this.item1;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 1, 1), DebuggerNonUserCode]
			public Angle Item2
			{
				[DebuggerNonUserCode]
				get
				{
					return this.item2;
				}
			}
		}

		[SpecialName]
		internal class EmptyDebugView
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal AngleInterval._Empty _obj;

			[DebuggerNonUserCode]
			public EmptyDebugView(AngleInterval._Empty obj)
			{
				this._obj = obj;
			}
		}

		/// <summary>
		/// Debugger proxy that shows the two angles of a NonEmpty.
		/// </summary>
		[SpecialName]
		internal class NonEmptyDebugView
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal AngleInterval.NonEmpty _obj;

			[DebuggerNonUserCode]
			public NonEmptyDebugView(AngleInterval.NonEmpty obj)
			{
				this._obj = obj;
			}

			[CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
			public Angle Item1
			{
				[DebuggerNonUserCode]
				get
				{
					return this._obj.item1;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 1, 1), DebuggerNonUserCode]
			public Angle Item2
			{
				[DebuggerNonUserCode]
				get
				{
					return this._obj.item2;
				}
			}
		}
	}

	/// <summary>
	/// Holds the rotations that lie within radius of centre, measured by the angle of the
	/// quaternion quotient.
	/// </summary>
	[Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
	public class RotationBall
	{
		public bool Contains(Quaternion rotation)
		{
			// Divides centre by rotation and takes that quaternion's Angle. The bound is
			// inclusive, so a rotation exactly radius away is contained.
			Angle angle = (this.centre / rotation).Angle();
			double inRadians = angle.InRadians;
			angle = this.radius;
			return inRadians <= angle.InRadians;
		}

		/// <summary>
		/// The largest angle from centre that still counts as inside, compared in radians.
		/// </summary>
		internal Angle radius;

		/// <summary>
		/// The reference rotation that distances are measured from.
		/// </summary>
		internal Quaternion centre;
	}
}
