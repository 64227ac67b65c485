using ScanToScan;
using System;
using MathsLib;
using PointsLib;
using UserInterfaceLibrary.MVVMComponents;

namespace Shotcrete.Align
{
    public class AlignTargetMatchResult : ViewModel, IMatchedPoint 
    {
        /// <summary>
        /// The name of the target.
        /// </summary>
        public string TargetName { get; private set; }

        /// <summary>
        /// The Root Mean Square Error of the target match.
        /// </summary>
        public double? RMSE { get; private set; } = null;
        
        /// <summary>
        /// The reference, loaded point.
        /// </summary>
        public I3DCoordinate ReferencePoint { get; }

        /// <summary>
        /// The comparison, calculated point.
        /// </summary>
        public I3DCoordinate ComparisonPoint { get; }

        /// <summary>
        /// Equivilant to <see cref="ReferencePoint"/>
        /// </summary>
        public I3DCoordinate LoadedPoint => ReferencePoint;

        /// <summary>
        /// Equilivant to <see cref="ComparisonPoint"/>
        /// </summary>
        public I3DCoordinate CalculatedPoint => ComparisonPoint;

        double? m_DeltaX = null;
        /// <summary>
        /// The x difference between <see cref="ReferencePoint"/>
        /// and <see cref="ComparisonPoint"/>
        /// </summary>
        public double? DeltaX
        {
            get
            {
                if (!m_DeltaX.HasValue)
                {
                    CalculateDeltas();
                }
                return m_DeltaX;
            }
        }

        double? m_DeltaY = null;

        /// <summary>
        /// The y difference between <see cref="ReferencePoint"/>
        /// and <see cref="ComparisonPoint"/>
        /// </summary>
        public double? DeltaY
        {
            get
            {
                if (!m_DeltaY.HasValue)
                {
                    CalculateDeltas();
                }
                return m_DeltaY;
            }
        }

        double? m_DeltaZ = null;

        /// <summary>
        /// The z difference between <see cref="ReferencePoint"/>
        /// and <see cref="ComparisonPoint"/>
        /// </summary>
        public double? DeltaZ
        {
            get
            {
                if (!m_DeltaZ.HasValue)
                {
                    CalculateDeltas();
                }
                return m_DeltaZ;
            }
        }

        /// <summary>
        /// Creates a new <see cref="AlignTargetMatchResult"/> object.
        /// </summary>
        /// <param name="name"> The name of the target </param>
        /// <param name="referencePoint">The reference, loaded point.</param>
        /// <param name="comparisonPoint">The comparison, calculated point.</param>
        public AlignTargetMatchResult(string name,I3DCoordinate referencePoint, I3DCoordinate comparisonPoint) : base(false)
        {
            TargetName = name;
            ReferencePoint = referencePoint != null ? new BindablePointXYZ(referencePoint.AsVector3d()) : null;
            ComparisonPoint = comparisonPoint != null ? new BindablePointXYZ(comparisonPoint.AsVector3d()) : null;
            if(comparisonPoint != null)
            {
                RMSE = Math.Sqrt(Math.Pow(referencePoint.X - comparisonPoint.X, 2) + Math.Pow(referencePoint.Y - comparisonPoint.Y, 2) + Math.Pow(referencePoint.Z - comparisonPoint.Z, 2));
            }
        }

        /// <summary>
        /// Calculates the deltas for each axis of the Ref and Comp points.
        /// </summary>
        void CalculateDeltas()
        {
            if(ComparisonPoint == null)
            {
                m_DeltaX = null;
                m_DeltaY = null;
                m_DeltaZ = null;
                return;
            }

            m_DeltaX = ComparisonPoint.X - ReferencePoint.X;
            m_DeltaY = ComparisonPoint.Y - ReferencePoint.Y;
            m_DeltaZ = ComparisonPoint.Z - ReferencePoint.Z;
        }
    }
}
