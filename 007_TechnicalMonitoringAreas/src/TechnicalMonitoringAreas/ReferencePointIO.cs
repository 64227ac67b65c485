/*
 * Reads and writes reference point sets in a binary layout: a 32-bit point count, a 4x4
 * transformation matrix as 16 doubles, then the points packed back to back. There are two read
 * layouts: 24 bytes per point (X, Y, Z), or 25 bytes (X, Y, Z and a one-byte intensity). The
 * caller picks the reader, since no version marker is read here. Both readers fetch the raw point
 * bytes through readPointBytes, build monitoring points in file order, and attach the matrix to
 * the resulting calibrated set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MathsLib;
using PointsLib;
using PointsLib.FileTypes;
using PointsLib.Monitoring;

namespace TechnicalMonitoringAreas
{
	public static class ReferencePointIO
	{
		/// <summary>
		/// Sequential layout with Pack = 1 leaves no padding, so the struct is exactly 8+8+8+1 = 25
		/// bytes and lines up with the per-point records read by readReferencePointsV1_1.
		/// Comparison is lexicographic on X, then Y, then Z, then Intensity. Equality checks the
		/// same four fields with ==, so a NaN coordinate makes a point unequal to itself.
		/// </summary>
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
		[Serializable]
		internal struct PointWithIntensity : IEquatable<PointWithIntensity>, System.Collections.IStructuralEquatable, System.IComparable<PointWithIntensity>, System.IComparable, System.Collections.IStructuralComparable
		{
			internal double X;
			internal double Y;
			internal double Z;
			internal byte Intensity;
			public int CompareTo(PointWithIntensity obj)
			{
				int compareRes = 0;
				var comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
				var x = X;
				var y = obj.X;
				compareRes = comp.Compare(x, y);
				if (compareRes < 0)
				{
					return compareRes;
				}
				if (compareRes > 0)
				{
					return compareRes;
				}
				comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
				x = Y;
				y = obj.Y;
				compareRes = comp.Compare(x, y);
				if (compareRes < 0)
				{
					return compareRes;
				}
				if (compareRes > 0)
				{
					return compareRes;
				}
				comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
				x = Z;
				y = obj.Z;
				compareRes = comp.Compare(x, y);
				if (compareRes < 0)
				{
					return compareRes;
				}
				if (compareRes > 0)
				{
					return compareRes;
				}
				comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
				var x0 = Intensity;
				var y0 = obj.Intensity;
				if (x0 < y0)
				{
					return -1;
				}
				else if (x0 > y0)
				{
					return 1;
				}
				else return 0;
			}
			public int CompareTo(object obj)
			{
				// Unboxing throws InvalidCastException when obj is another type and
				// NullReferenceException when it is null.
				PointWithIntensity tupledArg = ((PointWithIntensity)obj);
				var thisObjInst = this;
				return thisObjInst.CompareTo(tupledArg);
			}
			/// <summary>
			/// Uses the same field order as CompareTo(PointWithIntensity), but the three doubles go
			/// through the supplied comparer. Intensity is always compared as a plain byte.
			/// </summary>
			public int CompareTo(object obj, System.Collections.IComparer comp)
			{
				int compareRes = 0;
				PointWithIntensity tupledArg = ((PointWithIntensity)obj);
				var thisObjInst = this;
				var x = thisObjInst.X;
				var y = tupledArg.X;
				compareRes = comp.Compare(x, y);
				if (compareRes < 0)
				{
					return compareRes;
				}
				if (compareRes > 0)
				{
					return compareRes;
				}
				x = thisObjInst.Y;
				y = tupledArg.Y;
				compareRes = comp.Compare(x, y);
				if (compareRes < 0)
				{
					return compareRes;
				}
				if (compareRes > 0)
				{
					return compareRes;
				}
				x = thisObjInst.Z;
				y = tupledArg.Z;
				compareRes = comp.Compare(x, y);
				if (compareRes < 0)
				{
					return compareRes;
				}
				if (compareRes > 0)
				{
					return compareRes;
				}
				var x0 = thisObjInst.Intensity;
				var y0 = tupledArg.Intensity;
				if (x0 < y0)
				{
					return -1;
				}
				else if (x0 > y0)
				{
					return 1;
				}
				else return 0;
			}
			public int GetHashCode(System.Collections.IEqualityComparer comp)
			{
				int hashFold = 0;
				var thisObjInst = this;
				unchecked
				{
					// Folds the fields in reverse order (Intensity, Z, Y, X). Each step adds the
					// constant and the field hash to shifted copies of the running value, and
					// unchecked lets the sums wrap.
					hashFold = ((((-1640531527 + ((int)thisObjInst.Intensity)) + (hashFold << 6)) + (hashFold >> 2)));
					hashFold = ((((-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, thisObjInst.Z)) + (hashFold << 6)) + (hashFold >> 2)));
					hashFold = ((((-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, thisObjInst.Y)) + (hashFold << 6)) + (hashFold >> 2)));
					return ((((-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, thisObjInst.X)) + (hashFold << 6)) + (hashFold >> 2)));
				}
			}
			public override int GetHashCode()
			{
				return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
			}
			public bool Equals(object obj, System.Collections.IEqualityComparer comp)
			{
				// Any object that is not a PointWithIntensity, null included, gives false. The
				// comparer argument is not consulted.
				if (Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<PointWithIntensity>(obj))
				{
					PointWithIntensity tupledArg = ((PointWithIntensity)obj);
					var thisObjInst = this;
					if ((thisObjInst.X == tupledArg.X))
					{
						if ((thisObjInst.Y == tupledArg.Y))
						{
							if ((thisObjInst.Z == tupledArg.Z))
							{
								return thisObjInst.Intensity == tupledArg.Intensity;
							}
							else
							{
								return false;
							}
						}
						else
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			public bool Equals(PointWithIntensity obj)
			{
				var thisObjInst = this;
				if (thisObjInst.X == obj.X)
				{
					if (thisObjInst.Y == obj.Y)
					{
						if (thisObjInst.Z == obj.Z)
						{
							return thisObjInst.Intensity == obj.Intensity;
						}
						else
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			public override bool Equals(object obj)
			{
				if (Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<PointWithIntensity>(obj))
				{
					return Equals((PointWithIntensity)obj);
				}
				else
				{
					return false;
				}
			}
		}
		/// <summary>
		/// Layout 1: after the count and matrix, each point is three doubles (24 bytes) with no
		/// intensity. Point i's coordinates sit at indices 3i, 3i+1 and 3i+2 of the converted
		/// array; for example, point 2 uses 6, 7 and 8.
		/// </summary>
		internal static I3DIndexedCalibratedPointSet<IMonitorable> readReferencePointsV1(BinaryReader reader)
		{
			int pointCount = reader.ReadInt32();
			var mat = MatrixIO.readMatrix(4, 4, reader);
			var arr = readPointBytes(reader, pointCount, sizeof(double) * 3);
			var pointsetDoubleArr = PointsLib.Utility.FastConverter.FromByteArrayToDoubleArray(ref arr);
			var pointSet = IndexedPointSet3D.ofSeq(Microsoft.FSharp.Collections.SeqModule.Map(Microsoft.FSharp.Core.FSharpFunc<int, IMonitorable>.FromConverter(i => MonitoringPointFactory.CreateMonitoringPoint(pointsetDoubleArr[(i * 3)], pointsetDoubleArr[((i * 3) + 1)], pointsetDoubleArr[((i * 3) + 2)])), Microsoft.FSharp.Collections.ListModule.Initialize(pointCount, Microsoft.FSharp.Core.FSharpFunc<int, int>.FromConverter(i => i))));
			var res = CalibratedPointSet.CreateIndexedCalibratedPointSet(pointSet);
			((I3DCalibratedPointSet<IMonitorable>)res).TransformationMatrix = mat;
			return res;
		}
		/// <summary>
		/// Layout 1.1: each point is 25 bytes, the three doubles followed by one intensity byte,
		/// decoded by marshalling the bytes into PointWithIntensity structs.
		/// </summary>
		internal static I3DIndexedCalibratedPointSet<IMonitorable> readReferencePointsV1_1(BinaryReader reader)
		{
			int pointCount = reader.ReadInt32();
			var mat = MatrixIO.readMatrix(4, 4, reader);
			var arr = readPointBytes(reader, pointCount, (sizeof(double) * 3) + sizeof(byte));
			var pointsetWithIntensityArr = StructMarshaller.ByteArrayToStruct<PointWithIntensity>(arr);
			var pointSet = IndexedPointSet3D.ofSeq(Microsoft.FSharp.Collections.SeqModule.Map(Microsoft.FSharp.Core.FSharpFunc<int, IMonitorable>.FromConverter(i => MonitoringPointFactory.CreateMonitoringPoint(pointsetWithIntensityArr[i].X, pointsetWithIntensityArr[i].Y, pointsetWithIntensityArr[i].Z, pointsetWithIntensityArr[i].Intensity)), Microsoft.FSharp.Collections.ListModule.Initialize(pointCount, Microsoft.FSharp.Core.FSharpFunc<int, int>.FromConverter(i => i))));
			var res = CalibratedPointSet.CreateIndexedCalibratedPointSet(pointSet);
			((I3DCalibratedPointSet<IMonitorable>)res).TransformationMatrix = mat;
			return res;
		}
		/// <summary>
		/// Returns exactly pointCount × bytesPerPoint bytes or throws. A negative count is rejected
		/// as invalid data.
		/// </summary>
		private static byte[] readPointBytes(BinaryReader reader, int pointCount, int bytesPerPoint)
		{
			if (pointCount < 0)
			{
				throw new InvalidDataException("Invalid reference point count.");
			}
			// Multiplied as long so a huge count cannot wrap. For example, 100,000,000 points at
			// 25 bytes is 2.5e9, which is above int.MaxValue and is rejected before ReadBytes.
			long byteCount = (long)bytesPerPoint * pointCount;
			var stream = reader.BaseStream;
			// On a seekable stream, a count larger than the remaining bytes fails here, before a
			// large buffer is allocated.
			if (byteCount > int.MaxValue || (stream.CanSeek && byteCount > stream.Length - stream.Position))
			{
				throw new EndOfStreamException();
			}
			var arr = reader.ReadBytes((int)byteCount);
			// ReadBytes returns a short array at end of stream rather than throwing, and on a
			// non-seekable stream this is the only length check.
			if (arr.Length != byteCount)
			{
				throw new EndOfStreamException();
			}
			return arr;
		}
		/// <summary>
		/// Writes count, matrix rows, then X, Y, Z and intensity for each point of the uncalibrated
		/// set. The count comes from the calibrated set while the points come from UncalibratedSet,
		/// so a reader stays aligned only when both hold the same number of points.
		/// </summary>
		internal static void writeReferencePoints(I3DCalibratedPointSet<IMonitorable> pointset, BinaryWriter writer)
		{
			writer.Write(((I3DPointSet<IMonitorable>)pointset).Count);
			MatrixIO.writeMatrix(pointset.TransformationMatrix, writer);
			var uncalPointSet = pointset.UncalibratedSet;
			Microsoft.FSharp.Collections.SeqModule.Iterate(Microsoft.FSharp.Core.FSharpFunc<IMonitorable, Microsoft.FSharp.Core.Unit>.FromConverter(pt =>
			{
				writer.Write(((I3DCoordinate)pt).X);
				writer.Write(((I3DCoordinate)pt).Y);
				writer.Write(((I3DCoordinate)pt).Z);
				// The bytes written depend on the type of Intensity, while layout 1.1 reads
				// exactly one byte after the coordinates.
				writer.Write(((I3DIntensityPoint)pt).Intensity);
				return null;
			}), (System.Collections.Generic.IEnumerable<IMonitorable>)uncalPointSet
	);
		}
	}
}
