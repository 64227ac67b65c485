/*
 * Describes one monitoring area by four 2D corner coordinates, a 3D camera position and a numeric
 * Id. It also holds the planar selector that the 3D viewer builds from them, which decides whether
 * a point lies in the area.
 */
using PointsLib;
using PointsLib.Rendering;
using UserInterfaceLibrary;
using UserInterfaceLibrary._3DViewer;
using System.Xml.Serialization;
using UtilitiesLib.Files;
using MathsLib;
using Shotcrete.Settings;
using UtilitiesLib.Logs;

namespace Shotcrete
{
	public class MonitoringArea
	{
		public int Id { get; private set; }
		public I2DCoordinate BottomLeft { get; private set; }
		public I2DCoordinate BottomRight { get; private set; }
		public I2DCoordinate TopLeft { get; private set; }
		public I2DCoordinate TopRight { get; private set; }
		public I3DCoordinate CameraPosition { get; private set; }
		/// <summary>
		/// Derived from Id, so an Id of 4 gives "Monitoring Area 4".
		/// </summary>
		public string Name => "Monitoring Area " + this.Id.ToString();
		public PlanarSelector Selector { get; set; }

		/// <summary>
		/// Rebuilds an area from a stored node without a selector. Until InitialiseSelector is
		/// called, IsPointMaskedInArea returns false for every point.
		/// </summary>
		public MonitoringArea(MonitoringAreaNode node)
		{
			this.TopRight = new PointXY(node.TopRightX, node.TopRightY);
			this.TopLeft = new PointXY(node.TopLeftX, node.TopLeftY);
			this.BottomRight = new PointXY(node.BottomRightX, node.BottomRightY);
			this.BottomLeft = new PointXY(node.BottomLeftX, node.BottomLeftY);
			this.CameraPosition = new PointXYZ(node.CameraPosX, node.CameraPosY, node.CameraPosZ);
			this.Id = node.Id;
		}

		public void InitialiseSelector(Viewer3DViewModel viewModel)
		{
			// A second call keeps the existing selector rather than building a new one.
			if (this.Selector == null)
			{
				this.Selector = viewModel.CreatePlanarSelector(this.TopLeft, this.TopRight, this.BottomLeft, this.BottomRight, this.CameraPosition);
			}
		}

		public MonitoringArea(I2DCoordinate topLeft, I2DCoordinate topRight, I2DCoordinate bottomLeft, I2DCoordinate bottomRight, I3DCoordinate cameraPosition, Viewer3DViewModel viewModel, ShotcreteProject project)
		{
			// New areas take their Id from the project settings' next monitoring area ID and get
			// their selector at once.
			this.Id = project.Settings.NextMonitoringAreaID;
			this.BottomLeft = bottomLeft;
			this.BottomRight = bottomRight;
			this.TopLeft = topLeft;
			this.TopRight = topRight;
			this.CameraPosition = cameraPosition;
			Selector = viewModel.CreatePlanarSelector(topLeft, topRight, bottomLeft, bottomRight, cameraPosition);
		}

		/// <summary>
		/// Check if the point should be masked in the area.
		/// </summary>
		public bool IsPointMaskedInArea(IColourable3DPoint point)
		{
			// Without a selector, every point counts as outside the area.
			return Selector != null && Selector.IsSelected(point);
		}
	}
}
