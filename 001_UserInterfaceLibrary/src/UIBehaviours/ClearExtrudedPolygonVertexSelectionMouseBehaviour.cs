/*
 * Mouse behaviour for an extruded-polygon view that only clears the model's vertex selection when
 * a button is released; every other mouse event, the interruption and 2D painting do nothing.
 */
using UserInterfaceLibrary.Graphics;
using PointsLib;
using System ;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
  internal class ClearExtrudedPolygonVertexSelectionMouseBehaviour : IMouseButtonBehaviour
  {
    public ClearExtrudedPolygonVertexSelectionMouseBehaviour(IViewable<IExtrudedPolygonViewModel> view)
    {
      m_View = view ?? throw new ArgumentNullException(nameof(view));
    }
    
    public void Dispose()
    {
      m_View = null;
    }

    public void HandleMouseDown( I2DCoordinate position , int click_count , int control_width , int control_height )
    {
    }

    public void HandleMouseDragged( I2DCoordinate position , int control_width , int control_height )
    {
    }

    public void HandleMouseMoved    (I2DCoordinate position , int control_width , int control_height)
    {
    }

    public void HandleMouseUp( I2DCoordinate position , int click_count , int control_width , int control_height )
    {
      // Dispose nulls m_View, so this handler must not run after the behaviour is disposed.
      m_View.Model.ClearVertexSelection();
    }

    public void Interrupt()
    {
    }

    public void Paint2D( IGraphics context , int width , int height )
    {
    }
    
    private IViewable<IExtrudedPolygonViewModel> m_View;
  }
}
