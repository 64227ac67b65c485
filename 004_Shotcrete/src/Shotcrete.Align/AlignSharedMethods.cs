using MathsLib;
using PointsLib;
using PointsLib.DTO;
using PointsLib.Extensions;
using PointsLib.FileTypes;
using PointsLib.Images.ImageProcessing;
using Shotcrete.Localisation;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UtilitiesLib.Extensions;
using UtilitiesLib.Files;

namespace Shotcrete.Align
{
    /// <summary>
    /// Contains common methods that can be used throughout the Align section
    /// of the system.
    /// </summary>
    public static class AlignSharedMethods
    {
        /// <summary>
        /// Assigns transformed scans and returned matrix values etc. 
        /// following the alignment or a detection processe.
        /// </summary>
        /// <param name="georeferencing">The georeferencing results from an alignment or detection.</param>
        /// <param name="rawScan">The point set from the scanner used in the operation.</param>
        /// <param name="alignedScan">A transformed version of the raw scan.</param>
        /// <param name="transformationMatrix">Any transformation matrix that 
        /// needs to be applied to the raw scan to align it.</param>
        /// <param name="raster">An image raster of the captured points.</param>
        public static void ProcessAlignResults<T>(
            GeoreferencingResults georeferencing, 
            I3DPointSet<T> rawScan,
            out I3DPointSet<T> alignedScan,
            out RealMatrix transformationMatrix,
            out Bitmap raster)
            where T : IDeepCloneable3DCoordinate<T>
        {
            if (georeferencing.TransformationMatrix != null)
            {
                transformationMatrix = georeferencing.TransformationMatrix;
                alignedScan = rawScan.TransformBy(transformationMatrix).AsI3DPointSet();
                georeferencing.GetAlignedRaster(out raster);
            }
            else
            {
                georeferencing.GetDetectedTargetsRaster(out raster);
                alignedScan = null;
                transformationMatrix = null;
            }
        }

        /// <summary>
        /// Attempts to load the most recent raster image captured by a scanner based on multiple reference paths.
        /// </summary>
        /// <param name="targetDetectionPath">The file path where target detection rasters are saved by default.</param>
        /// <param name="targetRegistrationPath">The file path where target registration rasters are saved by default.</param>
        /// <param name="raster">The out parameter representing the loaded raster image.</param>
        /// <returns>
        /// Returns true if the raster image was successfully loaded from either of the reference paths.
        /// Otherwise, returns false.
        /// </returns>
        public static bool TryLoadMostRecentRasterFile(string targetDetectionPath, string targetRegistrationPath, out Bitmap raster)
        {
            raster = null;
            if(targetDetectionPath == null || targetRegistrationPath == null)
            {
                return false;
            }

            string[] extensions = new string[] { ".bmp" };

            IEnumerable<FileInfo> fileInfos = null;

            bool haveTargeteRegistrationFileInfo = Files.TryGetFilesInDirectory(targetRegistrationPath, out IEnumerable<FileInfo> targetRegistrationFileInfo, true, extensions);
            bool haveTargetDetectionFileInfo = Files.TryGetFilesInDirectory(targetDetectionPath, out IEnumerable<FileInfo> targetDetectionFileInfo, true, extensions);
            if(haveTargeteRegistrationFileInfo && haveTargetDetectionFileInfo)
            {
                fileInfos = targetRegistrationFileInfo.Concat(targetDetectionFileInfo);
            }
            else if (haveTargeteRegistrationFileInfo)
            {
                fileInfos = targetRegistrationFileInfo;
            }
            else if (haveTargetDetectionFileInfo)
            {
                fileInfos= targetDetectionFileInfo;
            }

            if (fileInfos != null && fileInfos.Any())
            {
                if (LoadMostRecentRasterFile(fileInfos, out raster))
                {
                    return true;
                }
            }


            return false;         
        }
         
        /// <summary>
        /// Attempts to retrieve the target match results for an align operation from a specified target detection path.
        /// </summary>
        /// <param name="targetDetectionPath">The directory path where the target detection files are located.</param>
        /// <param name="results">When this method returns, contains the separated target match results, if the operation is successful; otherwise, it is null.</param>
        /// <param name="error">When this method returns, contains the error message, if the operation fails; otherwise, it is an empty string.</param>
        /// <param name="coordinateFormat">The format of the coordinates for alignment calculation.</param>
        /// <returns>True if the target match results are successfully retrieved; otherwise, false.</returns>
        public static bool GetAlignTargetMatchResults(string targetDetectionPath, out CorrespondingPointSet3D<AlignTargetMatchResult> results, out string error, string coordinateFormat = "F3")
        {
            error = string.Empty;
            results = null;

            string[] extensions = new string[] { ".csv" };
            Files.TryGetFilesInDirectory(targetDetectionPath, out IEnumerable<FileInfo> fileInfo, true, extensions);

            var detectedTargetPointDataPath = fileInfo.OrderByDescending(x => x.CreationTime).FirstOrDefault(x => x.FullName.Contains(ShotcreteProject.MatchedTargetsFileName));

            if (detectedTargetPointDataPath == null)
            {
                return false;
            }

            if(!PointFileReader.TryReadCSV(detectedTargetPointDataPath.FullName, out IReadOnlyList<MatchedPointDTO> dtos, out string message))
            {      
                error = string.Format(ErrorStrings.COULD_NOT_LOAD_TARGET_MATCH_DATA_REASON, message);
                return false;
            }

            if(dtos != null && dtos.Count > 0)
            {
                List<AlignTargetMatchResult> pairs = new List<AlignTargetMatchResult>(dtos.Select(x =>
                {
                    I3DCoordinate loaded = CoordinateFactory.Create3DCartesian(x.LoadedX, x.LoadedY, x.LoadedZ);
                    I3DCoordinate calculated = x.CalculatedX != null ? CoordinateFactory.Create3DCartesian(x.CalculatedX.Value, x.CalculatedY.Value, x.CalculatedZ.Value) : null;
                    return new AlignTargetMatchResult(x.PointName, loaded, calculated);
                }));

                results = new CorrespondingPointSet3D<AlignTargetMatchResult>(pairs);
                return true;
            }

            error = string.Format(ErrorStrings.COULD_NOT_LOAD_TARGET_MATCH_DATA_REASON, string.Empty);
            return false;
        }

        /// <summary>
        /// Attempts to load the most recent raster file from a collection of FileInfo objects.
        /// </summary>
        /// <param name="rasters">The collection of FileInfo objects containing raster files.</param>
        /// <param name="raster">When this method returns, contains the loaded raster, if successful; otherwise, null.</param>
        /// <returns>True if the most recent raster file is successfully loaded; otherwise, false.</returns>
        static bool LoadMostRecentRasterFile(IEnumerable<FileInfo> rasters, out Bitmap raster)
        {
            raster = null;

            try
            {
                FileInfo image = rasters.OrderByDescending(x => x.LastWriteTimeUtc).First();


                raster = (Bitmap)Image.FromStream(new MemoryStream(File.ReadAllBytes(image.FullName)));
                return true;
            }
            catch
            {
                return false;
            }  
        }

        /// <summary>
        /// Applies a calibration matrix to a transformation matrix.
        /// </summary>
        /// <param name="transformationMatrix">The transformation matrix to which the calibration matrix will be applied.</param>
        /// <param name="calbrationMatrix">The calibration matrix that will be applied to the transformation matrix.</param>
        /// <returns>The resulting transformation matrix after the calibration matrix has been applied.</returns>
        public static RealMatrix ApplyCalibrationMatrix(this RealMatrix transformationMatrix, RealMatrix calbrationMatrix)
        {
            return transformationMatrix * calbrationMatrix;
        }
        /// <summary>
        /// Creates a calibration matrix by multiplying the pseudoinverse of the Livox matrix by the RR50 matrix.
        /// </summary>
        /// <param name="livoxMatrix">The Livox matrix.</param>
        /// <param name="rR50Matrix">The RR50 matrix.</param>
        /// <returns>The calibration matrix resulting from the multiplication of the inverted Livox matrix and the RR50 matrix.</returns>
        public static RealMatrix CreateCalibrationMatrix(RealMatrix livoxMatrix, RealMatrix rR50Matrix)
        {
            return livoxMatrix.Pseudoinverse().TidyLastRowIn4x4() * rR50Matrix;
        }

        /// <summary>
        /// Recovers the alignment matrix by multiplying the georeferencing transformation matrix with the inverse of the calibration matrix.
        /// </summary>
        /// <param name="georeferencingTransformationMatrix">The georeferencing transformation matrix.</param>
        /// <param name="calbrationMatrix">The calibration matrix.</param>
        /// <returns>The recovered alignment matrix.</returns>
        public static RealMatrix RecoverAlignMatrix(this RealMatrix georeferencingTransformationMatrix, RealMatrix calbrationMatrix)
        {
            return georeferencingTransformationMatrix * calbrationMatrix.Pseudoinverse().TidyLastRowIn4x4();
        }

        /// <summary>
        /// Adds the unmatched reference points to the collection of matched points.
        /// </summary>
        /// <typeparam name="T">Type of target match result.</typeparam>
        /// <param name="reference">The I3D point set of reference points.</param>
        /// <param name="matches"> An array of the matches, with the reference points and comparison points</param>
        /// <returns> A complete list of reference and comparison points </returns>
        public static IEnumerable<MatchedPointDTO> AddTheUnmatchedReferencePoints<T>(this I3DPointSet<I3DNamedMonitoringPoint> reference, IList<T> matches) where T : IMatchedPoint
        {
            return reference.Select(referencePoint =>
            {
                MatchedPointDTO dto = new MatchedPointDTO()
                {
                    PointName = referencePoint.Name,
                    LoadedX = referencePoint.X,
                    LoadedY = referencePoint.Y,
                    LoadedZ = referencePoint.Z
                };

                if (matches != null)
                {
                    var matchesPoint = matches.FirstOrDefault(x => x.ReferencePoint.Equals(referencePoint));

                    if (matchesPoint != null)
                    {
                        dto.CalculatedX = matchesPoint.ComparisonPoint.X;
                        dto.CalculatedY = matchesPoint.ComparisonPoint.Y;
                        dto.CalculatedZ = matchesPoint.ComparisonPoint.Z;
                    }
                }
                return dto;
            });
        }

        public static IEnumerable<MatchedPointDTO> ToMatchedDTO(I3DPointSet<I3DNamedMonitoringPoint> reference)
        {
            return reference.Select(point => new MatchedPointDTO() { PointName = point.Name, LoadedX = point.X, LoadedY = point.Y, LoadedZ = point.Z });
        }
    }
}
