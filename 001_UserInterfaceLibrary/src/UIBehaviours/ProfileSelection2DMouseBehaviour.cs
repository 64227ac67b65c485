/*
 * Lets the user draw a profile line across the 2D view and turns it into a polygonal selection of
 * a set width around that line. A press records the start point and the control size, and each
 * drag repaints a temporary drag line. A single-click release converts both ends to a 3D Profile,
 * builds a closed rectangular selector in normalised screen coordinates and hands it to the model
 * to finish the selection. Paint2D draws the line and the selector outline in the boundary colour.
 * If the control has been resized since the box was built, it first rebuilds both from the stored
 * 3D Profile through the camera's projection.
 */
using System ;
using System.Collections.Generic ;
using PointsLib ;
using System.Drawing ;
using System.Drawing.Drawing2D ;
using Colour = System.Drawing.Color;
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
  internal class ProfileSelection2DMouseBehaviour : IMouseButtonBehaviour
  {
    public ProfileSelection2DMouseBehaviour(IViewable<I3DSelectableViewModel> view)
    {
      // Replaces the green-only colour set by the field defaults with the style's default viewer
      // boundary colour.
      SetBoundaryColour( Styles.StyleComponent.DefaultViewerBoundaryColor);
      m_View = view ?? throw new ArgumentNullException(nameof(view));
    }

    public ProfileSelection2DMouseBehaviour(IViewable<I3DSelectableViewModel> view , float selectionWidth)
      : this( view )
    {
      // Written as !(x > 0) so that NaN is rejected along with zero and negative widths.
      if (!(selectionWidth > 0)) throw new ArgumentOutOfRangeException(nameof(selectionWidth));
      SelectionWidth = selectionWidth;
    }

    public bool ReportPointsOnly { get; set ; }
    
    public bool IsLineVisible { get ; set; }

    public bool IsSelectionAreaOutlineVisible { get; set; }

    /// <summary>
    /// Read into m_SelectionWidth at each mouse press, so a change made during a gesture only
    /// affects the next one.
    /// </summary>
    public float SelectionWidth { get; set; } = 0.1f;

    /// <summary>
    /// Set on each completed single-click release; resize handling projects it again to rebuild the
    /// on-screen line and box.
    /// </summary>
    public Line3D Profile { get; private set; }

    /// <summary>
    /// Only the red, green and blue channels are kept, and drawing uses the three-argument
    /// Colour.FromArgb, so lines are fully opaque.
    /// </summary>
    public void SetBoundaryColour(Colour colour)
    {
      m_LineRed = colour.R;
      m_LineGreen = colour.G;
      m_LineBlue = colour.B;
    }

    public void HandleMouseDown(I2DCoordinate position, int clickCount, int controlWidth, int controlHeight)
    {
      if (position == null) throw new ArgumentNullException(nameof(position));
      // Drops any selector outline left from the previous gesture and records the control size, so
      // Paint2D can later tell whether the viewer has been resized since.
      m_Selector = null;
      m_SelectionWidth = SelectionWidth;
      m_DownPosition = position;
      m_HeightAtSelectionBoxCreation = controlHeight;
      m_WidthAtSelectionBoxCreation = controlWidth;
    }

    public void HandleMouseDragged(I2DCoordinate position, int controlWidth, int controlHeight)
    {
      if (position == null) throw new ArgumentNullException(nameof(position));
      // Drags with no recorded press are ignored.
      if (m_DownPosition == null)
      {
        return;
      }
      // The drag line exists only for this Paint call and is cleared straight after, so it is not
      // left behind for later paints.
      m_LinePoints = new Line2D(m_DownPosition, position);
      m_View.Paint();
      m_LinePoints = null;
    }

    public void HandleMouseUp(I2DCoordinate position, int clickCount, int controlWidth, int controlHeight)
    {
      if (position == null) throw new ArgumentNullException(nameof(position));
      if (m_DownPosition == null)
      {
        return;
      }
      // Only a single-click release completes the selection; a release with clickCount 2, for
      // example, leaves Profile and the selector as they were.
      if (clickCount != 1) return;
      m_LinePoints = new Line2D(m_DownPosition, position);
      // Both ends are mapped through the model's 2D-to-3D transformation, so Profile stays
      // meaningful when the viewer size changes.
      Profile = new Line3D(m_View.Model.Transformation2DTo3D(m_LinePoints.Vertex1),
                            m_View.Model.Transformation2DTo3D(m_LinePoints.Vertex2));
      CreateSelectionBox( controlWidth , controlHeight , m_LinePoints );
      m_View.Model.FinalisePolygonalSelection(m_Selector , ReportPointsOnly);
      // Without IsLineVisible the line is dropped now, so later paints show only the selector
      // outline.
      if (!IsLineVisible)
      {
        m_LinePoints = null;
      }

      // The behaviour triggers its own repaint only in this mode.
      if (ReportPointsOnly)
      {
        m_View.Paint();
      }
    }

    public void HandleMouseMoved(I2DCoordinate position, int controlWidth, int controlHeight)
    {
    }

    public void Interrupt()
    {
    }

    public void Paint2D(IGraphics context, int width, int height)
    {
      if( context == null) throw new ArgumentNullException(nameof(context));
      // The line and box were built for the size recorded when they were created; a different size
      // means they must be rebuilt from Profile before drawing.
      if( width != m_WidthAtSelectionBoxCreation || height != m_HeightAtSelectionBoxCreation)
      {
        if( m_LinePoints!=null || m_Selector!=null)
        {
          CorrectViewerCoordinatesForResizedViewer(width, height);
        }        
      }
      
      if (m_LinePoints != null)
      {
        // Draw the drag line, converting OpenGL coordinates to mouse coords, whilst doing it...
        var points = new List<I2DCoordinate>();
        // Flips Y against the control height: at height 400, a vertex at Y 100 is drawn at 300.
        points.Add(CoordinateFactory.Create2DCartesian( m_LinePoints.Vertex1.X,
                                                        height - m_LinePoints.Vertex1.Y));
        points.Add(CoordinateFactory.Create2DCartesian( m_LinePoints.Vertex2.X,
                                                        height - m_LinePoints.Vertex2.Y));
        context.PaintLines(points, 
                           s_LineWidth, 
                           Colour.FromArgb(m_LineRed, m_LineGreen, m_LineBlue));
      }

      if (m_Selector == null) return;
      // Line that defines the selection box...
      var vertices = new List<I2DCoordinate>();
      // Selector points are normalised, so each is mapped back to pixels and then flipped in Y; at
      // width 800, x of -1 maps to 0, x of 0 to 400 and x of 1 to 800.
      m_Selector.Points.Iterate(pt =>
                                {
                                  vertices.Add(CoordinateFactory.Create2DCartesian( NormalisedScreenCoordinateToMouseCoordinate(pt.X, width),
                                                                                    height - NormalisedScreenCoordinateToMouseCoordinate(pt.Y, height)));
                                });
      context.PaintLines( vertices , 
                          s_SelectionBoxLineWidth,
                          Colour.FromArgb(m_LineRed, m_LineGreen, m_LineBlue));
      // Unless the outline is meant to stay, the selector is cleared so that only this paint draws
      // it.
      if (!IsSelectionAreaOutlineVisible)
      {
        m_Selector = null;
      }
    }

    private void CorrectViewerCoordinatesForResizedViewer(int width, int height)
    {
      // The viewer has been sized, what was up = down, etc
      var lOpenGlCamera = m_View.Camera.CreateProjectionCamera(m_View);
      var lScaledPosition1 = lOpenGlCamera.Project(Profile.Vertex1);
      var lScaledPosition2 = lOpenGlCamera.Project(Profile.Vertex2);
      // The result of project is just x and z in the range of -1 to 1, just like our (0,0) is in the middle of the
      // screen
      var line = new Line2D( ( CoordinateFactory.Create2DCartesian( NormalisedScreenCoordinateToMouseCoordinate( lScaledPosition1.X , width) ,
                                                                    NormalisedScreenCoordinateToMouseCoordinate( lScaledPosition1.Y , height) ) ) ,
                             ( CoordinateFactory.Create2DCartesian( NormalisedScreenCoordinateToMouseCoordinate( lScaledPosition2.X , width),
                                                                    NormalisedScreenCoordinateToMouseCoordinate( lScaledPosition2.Y , height) ) ) );
      // Recording the new size stops Paint2D from rebuilding again until the next resize.
      m_WidthAtSelectionBoxCreation = width;
      m_HeightAtSelectionBoxCreation = height;
      // Only what is currently shown is replaced: the line if it is visible, and the box if it
      // still exists.
      if( m_LinePoints!=null)
      {
        m_LinePoints = line;
      }
      if( m_Selector!=null)
      {
        CreateSelectionBox( width , height , line );
      }
    }

    private void CreateSelectionBox(int controlWidth, int controlHeight, Line2D line)
    {
      // perpLine is the unit normal to the line, scaled to half the selection width divided by the
      // camera scaling factor; for width 0.1 and factor 0.001 it is 50 long, so the box is 100
      // across.
      var scalingFactor = m_View.Camera.GetScalingFactor(m_View);
      // ReSharper disable once InconsistentNaming
      var perpLine = (line.Vertex1.AsVector2d() - line.Vertex2.AsVector2d()).Perp.Normalised * ((m_SelectionWidth / 2) / scalingFactor);
      m_Selector = m_View.Model.CreatePolygonalSelector();
      // Corners go V1+n, V2+n, V2-n, V1-n, then V1+n again so the outline closes, and each corner
      // is normalised against the control size.
      m_Selector.AddPoint(CoordinateFactory.Create2DCartesian(NormaliseScreenCoordinate(line.Vertex1.X + perpLine.X, controlWidth),
                                                                  NormaliseScreenCoordinate(line.Vertex1.Y + perpLine.Y, controlHeight)));
      m_Selector.AddPoint(CoordinateFactory.Create2DCartesian(NormaliseScreenCoordinate(line.Vertex2.X + perpLine.X, controlWidth),
                                                                   NormaliseScreenCoordinate(line.Vertex2.Y + perpLine.Y, controlHeight)));
      m_Selector.AddPoint(CoordinateFactory.Create2DCartesian(NormaliseScreenCoordinate(line.Vertex2.X - perpLine.X, controlWidth),
                                                                   NormaliseScreenCoordinate(line.Vertex2.Y - perpLine.Y, controlHeight)));
      m_Selector.AddPoint(CoordinateFactory.Create2DCartesian(NormaliseScreenCoordinate(line.Vertex1.X - perpLine.X, controlWidth),
                                                                   NormaliseScreenCoordinate(line.Vertex1.Y - perpLine.Y, controlHeight)));
      // Close the loop...
      m_Selector.AddPoint(CoordinateFactory.Create2DCartesian(NormaliseScreenCoordinate(line.Vertex1.X + perpLine.X, controlWidth),
                                                                   NormaliseScreenCoordinate(line.Vertex1.Y + perpLine.Y, controlHeight)));
    }
    
    private double NormaliseScreenCoordinate(double position, int controlSize)
    {
      // Maps 0..controlSize onto -1..1: with size 800, 200 becomes -0.5.
      return (2.0 * position) / controlSize - 1.0;
    }

    private double NormalisedScreenCoordinateToMouseCoordinate(double normalisedCoordinate, int controlSize)
    {
      // Inverse of NormaliseScreenCoordinate: with size 800, -0.5 becomes 200.
      return (normalisedCoordinate + 1.0) * controlSize / 2.0;
    }
    
    #region IDisposable Support

    protected virtual void Dispose(bool disposing)
    {
      // Only marks the instance as disposed; nothing else is released.
      if (!m_DisposedValue)
      {
        m_DisposedValue = true;
      }
    }
    
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion

    private readonly IViewable<I3DSelectableViewModel> m_View;
    private byte m_LineRed;
    private bool m_DisposedValue;
    private int m_HeightAtSelectionBoxCreation;
    private int m_WidthAtSelectionBoxCreation;
    private const float s_LineWidth = 3.5f;
    private const float s_SelectionBoxLineWidth = 3.5f;
    /// <summary>
    /// Snapshot of SelectionWidth taken at the mouse press and used for every box built in that
    /// gesture, including rebuilds after a resize.
    /// </summary>
    private float m_SelectionWidth = 0.1f;
    /// <summary>
    /// Overwritten by the constructor's call to SetBoundaryColour.
    /// </summary>
    private byte m_LineGreen = 255;
    private byte m_LineBlue;
    /// <summary>
    /// Stays set after a release, so later drags and releases still start from this point until the
    /// next press.
    /// </summary>
    private I2DCoordinate m_DownPosition;
    private Line2D m_LinePoints;
    private PolygonalSelector m_Selector;
  }
}
