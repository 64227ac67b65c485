// The .sah, .ssh and .sar files of the survey areas (little-endian, as BinaryWriter writes them; strings are
// BinaryWriter strings, times DateTime.ToBinary):
//   version              Int32 major, Int32 minor (1.1 is written; 1.0 is read with the V1 reference points)
//   .sah  version, Guid (16 bytes), field of view, colour map, reference points, displacement files, alarms
//   .ssh  version, Guid (16 bytes), field of view, colour map, change detector, reference points, displacement files
//   .sar  version, the survey's 4x4 transform (row-major doubles), one displacement (X, Y, Z doubles [m]) for
//         each reference point in its order, NaN where it has none
//   field of view        Boolean scannable; if so start/end vertical [rad], vertical increment, start/end
//                        horizontal [rad], horizontal increment, range (doubles)
//   colour map           Boolean present; if so its kind's name, minimum, maximum (see ColourMapIO)
//   change detector      Boolean spatial-tree detector; if so normal radius, neighbour radius, partition scale
//                        (doubles); else the default detector
//   reference points     Int32 count, 4x4 transform, then per point X, Y, Z doubles and (V1.1) its intensity byte
//   displacement files   Int32 count, then per survey its time (Int64) and its .sar file name (no folder)
//   alarms               Int32 count, then each alarm's file name (the file beside the header)
using System;
using System.Collections.Generic;
using System.IO;
using MathsLib;
using Microsoft.FSharp.Core;
using PointsLib;
using PointsLib.Monitoring;
using static TechnicalMonitoringAreas.SiteMonitorIO;

namespace TechnicalMonitoringAreas
{
    internal static partial class SAHSurveyAreaHeader
    {
        internal static void writeFile(SAHSurveyAreaHeaderData.SAHData data, string path)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                SurveyAreaFileIO.writeFileVersion(currentVersion, writer);
                writer.Write(data.UniqueID.ToByteArray());
                FieldOfViewIO.writeFieldOfView(data.ScanFOV, writer);
                ColourMapIO.writeColourMap(data.ColourMap, writer);
                ReferencePointIO.writeReferencePoints(data.ReferencePoints, writer);
                DisplacementLocationData.writeDisplacementFileLocations(data.DisplacementFileMap, writer);
                AlarmIO.writeAlarms(data.Alarms, Path.GetDirectoryName(path), writer);
            }
        }

        /// <param name="changeDetector">The detector of the area (a .sah holds none).</param>
        internal static SAHSurveyAreaHeaderData.SAHData readFile(string path, ISlopeChangeDetector changeDetector)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                FileVersion version = SurveyAreaFileIO.readFileVersion(reader);
                Guid id = new Guid(reader.ReadBytes(16));
                ScanFieldOfViewInfo fov = FieldOfViewIO.readFieldOfView(reader);
                FSharpOption<PointsLib.Rendering.IColourMap> colourMap = ColourMapIO.readColourMapV1<PointsLib.Rendering.IColourMap>(reader);
                I3DIndexedCalibratedPointSet<IMonitorable> referencePoints = SurveyAreaFileIO.readReferencePoints(version, reader);
                var displacementFiles = DisplacementLocationData.readDisplacementFileLocations(reader);
                var alarms = AlarmIO.readAlarmsV1(referencePoints, Path.GetDirectoryName(path), reader);
                return new SAHSurveyAreaHeaderData.SAHData(path, id, fov, colourMap, referencePoints, changeDetector, displacementFiles, alarms);
            }
        }
    }

    static partial class SSHSurveyAreaHeader
    {
        internal static void writeFile(SSHSurveyAreaHeaderData.SSHData data, string path)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                SurveyAreaFileIO.writeFileVersion(currentVersion, writer);
                writer.Write(data.SurveyGuid.ToByteArray());
                FieldOfViewIO.writeFieldOfView(data.ScanFieldOfView, writer);
                ColourMapIO.writeColourMap(data.ColourMapOption, writer);
                SlopeSpatialTreeChangeDetector detector = data.SlopeDetector as SlopeSpatialTreeChangeDetector;
                writer.Write(detector != null);
                if (detector != null)
                {
                    writer.Write(detector.NormalRadius);
                    writer.Write(detector.NeighbourRadius);
                    writer.Write(detector.PartitionScale);
                }
                ReferencePointIO.writeReferencePoints(data.ReferenceSet, writer);
                DisplacementLocationData.writeDisplacementFileLocations(data.DisplacementFiles, writer);
            }
        }

        internal static SSHSurveyAreaHeaderData.SSHData readFile(string path)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                FileVersion version = SurveyAreaFileIO.readFileVersion(reader);
                Guid id = new Guid(reader.ReadBytes(16));
                ScanFieldOfViewInfo fov = FieldOfViewIO.readFieldOfView(reader);
                FSharpOption<PointsLib.Rendering.IColourMap> colourMap = ColourMapIO.readColourMapV1<PointsLib.Rendering.IColourMap>(reader);
                ISlopeChangeDetector detector = reader.ReadBoolean()
                    ? SlopeChangeDetectorFactory.CreateSlopeSpatialTreeChangeDetectiorWithConstantParameters(reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble())
                    : SlopeChangeDetectorFactory.CreateDefaultChangeDetector();
                I3DIndexedCalibratedPointSet<IMonitorable> referencePoints = SurveyAreaFileIO.readReferencePoints(version, reader);
                var displacementFiles = DisplacementLocationData.readDisplacementFileLocations(reader);
                return new SSHSurveyAreaHeaderData.SSHData(path, id, fov, colourMap, referencePoints, detector, displacementFiles);
            }
        }
    }

    internal static partial class SARDisplacementData
    {
        internal static void writeFile(I3DIndexedCalibratedPointSet<IMonitorable> referencePoints, IDictionary<IMonitorable, IDisplacedPoint> changeMap, RealMatrix transformationMatrix, string path)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                SurveyAreaFileIO.writeFileVersion(currentVersion, writer);
                MatrixIO.writeMatrix(transformationMatrix, writer);
                DisplacementPointData.writeDisplacementPointData(referencePoints, changeMap, writer);
            }
        }

        /// <param name="referenceSubset">The reference points whose displacements are wanted; None (null) for all.</param>
        internal static IDisplacedPointSet<IDisplacedPoint> readFile(I3DIndexedCalibratedPointSet<IMonitorable> referencePoints, FSharpOption<ISet<IMonitorable>> referenceSubset, string path)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                SurveyAreaFileIO.readFileVersion(reader);
                // the survey's transform: the displacements are already in the reference's frame
                MatrixIO.readMatrix(4, 4, reader);
                return DisplacementPointData.readDisplacementPointDataV1(referencePoints, referenceSubset, reader);
            }
        }
    }

    internal static partial class SAHSurveyArea
    {
        internal static IDisplacedPointSet<IDisplacedPoint> readSARFile(I3DIndexedCalibratedPointSet<IMonitorable> referencePoints, FSharpOption<ISet<IMonitorable>> referenceSubset, string path)
        {
            return SARDisplacementData.readFile(referencePoints, referenceSubset, path);
        }
    }

    static partial class SSHSurveyArea
    {
        internal static IDisplacedPointSet<IDisplacedPoint> readSARFile(I3DIndexedCalibratedPointSet<IMonitorable> referencePoints, FSharpOption<ISet<IMonitorable>> referenceSubset, string path)
        {
            return SARDisplacementData.readFile(referencePoints, referenceSubset, path);
        }
    }

    internal static class SurveyAreaFileIO
    {
        internal static void writeFileVersion(FileVersion version, BinaryWriter writer)
        {
            writer.Write(version.Major);
            writer.Write(version.Minor);
        }

        internal static FileVersion readFileVersion(BinaryReader reader)
        {
            FileVersion version = new FileVersion(reader.ReadInt32(), reader.ReadInt32());
            if (version.Major != 1 || version.Minor > 1)
            {
                throw new InvalidDataException("Unsupported file version " + version.Major + "." + version.Minor);
            }
            return version;
        }

        /// <summary>
        /// The reference points of a header: without intensities before version 1.1.
        /// </summary>
        internal static I3DIndexedCalibratedPointSet<IMonitorable> readReferencePoints(FileVersion version, BinaryReader reader)
        {
            return version.Minor == 0 ? ReferencePointIO.readReferencePointsV1(reader) : ReferencePointIO.readReferencePointsV1_1(reader);
        }
    }
}
