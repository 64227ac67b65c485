/*
 * Describes what projection rendering needs: a point provider and view to render from, write-only
 * slots for the finished images, and a busy flag.
 */
using PointsLib.Monitoring;
using System.Drawing;
using UserInterfaceLibrary._3DViewer;
using UserInterfaceLibrary.Graphics;

namespace Shotcrete.Reports.ShotcreteReport
{
    public interface IProjectionCreationProvider
    {
        I3DViewerSettablePointProvider<IMonitorable> DataPointProvider { get; }
        IViewable<IPoint3DViewModel> View { get; }
        Bitmap ProjectionRendering { set; }
        Bitmap UnwrappedTunnel { set; }
        bool IsWorking { get; set; }
    }
}
