/*
 * Provides the shared base for 3D viewer layers that draw coloured points supplied by a provider.
 * A layer attaches one provider through SetProvider, subscribes to its property changes and
 * rebuilds its Extent whenever the point source is replaced. DisposePointProvider detaches the
 * provider again, and derived layers call it before attaching a new one. The centre and distance
 * scale are derived on demand from the current point source, while point size is rescaled for the
 * screen width. Static helpers turn points into PointDataContainer arrays, building them one by
 * one or in parallel depending on the count.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using LiveCharts;
using PointsLib;
using PointsLib.Monitoring;
using PointsLib.Rendering;
using UserInterfaceLibrary.Extensions;
using UserInterfaceLibrary.Graphics;

#endregion Using Directives

namespace UserInterfaceLibrary._3DViewer.Layers
{
    /// <summary>
    /// Until a derived layer calls SetProvider, the centre falls back to the origin and the
    /// distance scale to 10, because every provider access below is guarded.
    /// </summary>
    public abstract class BasicPointViewLayer<T> : BasicViewLayer, IViewLayer<T>
        where T : IColourable3DPoint
    {
        /// <summary>
        /// Reports no points unless a derived layer overrides it.
        /// </summary>
        public virtual long PointCount => 0;

        /// <summary>
        /// True only when a provider is attached, its source exists and the source holds at least
        /// one point; the centre and distance scale both branch on this.
        /// </summary>
        public virtual bool HasDefinedCentre => this.PointProvider?.PointSource != null && PointProvider.PointSource.Any();

        public virtual I3DCoordinate CentralCoordinate
        {
            get
            {
                if (this.HasDefinedCentre)
                {
                    // The centre is the mean position of all points in the source.
                    return CoordinateFactory.Create3DCartesian(
                        this.PointProvider.PointSource.MeanX,
                        this.PointProvider.PointSource.MeanY,
                        this.PointProvider.PointSource.MeanZ);
                }

                return CoordinateFactory.Create3DCartesian(0, 0, 0);
            }
        }

        public virtual double DistanceScale
        {
            get
            {
                if (!this.HasDefinedCentre)
                {
                    // With no points there is no extent to measure, so a fixed scale is returned
                    // instead.
                    return 10;
                }

                I3DExtent extent = Extent3D.From(this.PointProvider.PointSource);

                // Length of the bounding box diagonal; e.g. an extent 3 wide, 4 deep and 0 high
                // gives sqrt(9 + 16 + 0) = 5.
                return Math.Sqrt(
                    ((extent.MaxX - extent.MinX) * (extent.MaxX - extent.MinX)) +
                    ((extent.MaxY - extent.MinY) * (extent.MaxY - extent.MinY)) +
                    ((extent.MaxZ - extent.MinZ) * (extent.MaxZ - extent.MinZ)));
            }
        }

        /// <summary>
        /// Stored exactly as passed to UpdatePointSize, without the screen-width scaling that
        /// PointSize receives.
        /// </summary>
        protected float SelectedPointSize { get; set; }
        protected I3DViewerPointProvider<T> PointProvider { get; set; }
        protected Color SelectionColor { get; set; } = Color.White;
        protected float PointSize { get; private set; } = DefaultPointSize;

        /// <summary>
        /// Screen width at which the requested point size is used unscaled, since the factor is
        /// screenWidth / 1024.
        /// </summary>
        private const float s_PointSizeMultiplier = 1024f;
        private const float DefaultPointSize = 2.5f;
        private bool disposedValue;

        /// <summary>
        /// A null update behaviour is replaced by ClearSelectionOnUpdate, so the base always
        /// receives one.
        /// </summary>
        protected BasicPointViewLayer(
            string layerName,
            ILayerUpdateBehaviour updateBehaviour) :
            base(
                    layerName: layerName,
                    updateBehaviour: updateBehaviour ?? new ClearSelectionOnUpdate())
        {
        }

        public virtual void UpdatePointSize(
                int screenWidth,
                float pointSize)
        {
            // Uses the same size for normal and selected points.
            this.UpdatePointSize(screenWidth, pointSize, pointSize);
        }

        public virtual void UpdatePointSize(
                int screenWidth,
                float pointSize,
                float selectedPointSize)
        {
            // Scales the size by screenWidth / 1024 and clamps it to at least 0.25; e.g. size 2.5
            // at width 2048 gives 5, while size 2 at width 100 gives about 0.195 and is raised to
            // 0.25.
            this.PointSize = Math.Max(0.25f, pointSize * (screenWidth / BasicPointViewLayer<T>.s_PointSizeMultiplier));
            this.SelectedPointSize = selectedPointSize;
        }

        public virtual void SetColourisation(bool isColourised, float minZ = float.NaN, float maxZ = float.NaN)
        {
            this.SetColourisation(isColourised, Color.FromArgb(160, 160, 160), minZ, maxZ);
        }

        public virtual void SetColourisation(bool isColourised, Color defaultColor, float minZ = float.NaN, float maxZ = float.NaN)
        {
            this.m_IsColourised = isColourised;
            this.m_ColouriseColour = defaultColor;
        }

        public virtual void ColourByIntensity(ushort minimum, ushort maximum, Color minimumColour, Color maximumColour)
        {
            this.m_IsColourised = true;
            this.m_ColouriseColour = Color.FromArgb(160, 160, 160);
        }

        public virtual void ColourByLogIntensity(ushort minimum, ushort maximum, Color minimumColour, Color maximumColour)
        {
            this.ColourByIntensity(minimum, maximum, minimumColour, maximumColour);
        }

        public virtual void SetSelectedPointsColour(byte alpha, byte red, byte green, byte blue)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads and writes PointSize directly, so a value set here skips the screen-width scaling
        /// and the 0.25 minimum.
        /// </summary>
        double IViewLayer.Boldness
        {
            get => PointSize;
            set => PointSize = (float)value;
        }

        /// <summary>
        /// Keeps Extent in step with the provider by rebuilding it from the whole current source on
        /// each PointSource change.
        /// </summary>
        protected virtual void OnPointProviderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // PointSource is the only property we care about
            if (e.PropertyName == "PointSource")
            {
                this.Extent = Extent3D.From(PointProvider.PointSource);
            }
        }

        protected void SetProvider(I3DViewerPointProvider<T> provider)
        {
            // A null provider throws before any state changes.
            provider = provider ?? throw new ArgumentNullException(nameof(provider));

            // Only the first provider is taken, and later calls are ignored while one is attached.
            // Replacing a provider therefore needs DisposePointProvider first, which detaches the
            // handler and clears the reference.
            if (this.PointProvider == null)
            {
                this.PointProvider = provider;

                this.PointProvider.PropertyChanged += this.OnPointProviderPropertyChanged;

                // Manually trigger this function to initialise Extent & etc.
                this.OnPointProviderPropertyChanged(this, new PropertyChangedEventArgs("PointSource"));
            }
        }

        /// <summary>
        /// Converts the points into point data containers using their own colours
        /// </summary>
        protected static PointDataContainer[] EnumeratePoints(IEnumerable<T> points)
        {
            // Each point supplies its own colour through ToPointDataContainer.
            return CreatePoints(points, (ref PointDataContainer point, T p) => BasicPointViewLayer<T>.SetPoint(ref point, p));
        }

        protected static PointDataContainer[] EnumeratePoints(IEnumerable<T> points, Color color)
        {
            // Every point gets the same colour, regardless of its own.
            return CreatePoints(points, (ref PointDataContainer point, T p) => SetPoint(ref point, p, color));
        }

        /// <summary>
        /// Unsubscribing before clearing the reference stops the old provider from calling back
        /// into this layer and lets SetProvider accept a new one.
        /// </summary>
        protected void DisposePointProvider()
        {
            if (this.PointProvider != null)
            {
                this.PointProvider.PropertyChanged -= OnPointProviderPropertyChanged;
                this.PointProvider = null;
            }
        }

        /// <summary>
        /// The ref parameter lets the callback write straight into an array slot instead of
        /// returning a copy.
        /// </summary>
        private delegate void SetPointDelegate(ref PointDataContainer point, T p);

        private static PointDataContainer[] CreatePoints(IEnumerable<T> points, SetPointDelegate setPoint)
        {
            // The source is enumerated once to count and again to fill, so it must yield the same
            // points in the same order both times.
            var pointData = new PointDataContainer[points.Count()];

            // If there aren't a lot of points, then just build sequentially since it will be fast enough
            if (pointData.Length < 10000)
            {
                // Sequential path for fewer than 10000 points; n advances once per point, so slot
                // i holds the i-th point.
                int n = 0;

                foreach (var p in points)
                {
                    setPoint(ref pointData[n++], p);
                }
            }
            else
            {
                // Otherwise do it in parallel, since it will generally be faster
                Parallel.ForEach(
                        points,
                        (p, _, n) =>
                        {
                            // Parallel.ForEach supplies each element's index in the source, so
                            // every task writes a different slot and the result keeps source order
                            // without locking.
                            setPoint(ref pointData[n], p);
                        });
            }

            return pointData;
        }

        private static void SetPoint(
            ref PointDataContainer point,
            I3DCoordinate p,
            Color c)
        {
            // Colour bytes are mapped to the 0 to 1 range; e.g. a channel of 160 becomes about
            // 0.627 and 255 becomes 1.
            point = new PointDataContainer(
                    (float)p.X,
                    (float)p.Y,
                    (float)p.Z,
                    c.R / 255f,
                    c.G / 255f,
                    c.B / 255f,
                    c.A / 255f);
        }

        private static void SetPoint(ref PointDataContainer point, IColourable3DPoint p)
        {
            point = p.ToPointDataContainer();
        }

        /// <summary>
        /// disposedValue makes repeated calls harmless. The provider is unsubscribed only on the
        /// Dispose path, because a finalizer should not touch other managed objects.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.DisposePointProvider();
                }

                // Runs on both paths, so the finalizer also drops the reference.
                this.PointProvider = null;

                this.disposedValue = true;
            }
        }

        ~BasicPointViewLayer()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // Cleanup has already run, so the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }
    }
}
