using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using MathsLib;
using UserInterfaceLibrary.Graphics;
using UserInterfaceLibrary.MVVMComponents;
using PointsLib;

namespace UserInterfaceLibrary._3DViewer.Layers
{
    /// <summary>
    /// The main layer in any view. It should be overriden by anything that can
    /// hold points, surfaces, nodes, etc...
    /// </summary>
    /// <seealso cref="UserInterfaceLibrary.MVVMComponents.ViewModel" />
    public abstract class BasicViewLayer : ViewModel
    {
        /// <summary>
        /// The layer refresher.
        /// </summary>
        private readonly ILayerUpdateBehaviourVisitor m_layerRefresher;

        /// <summary>
        /// The layer update behaviour.
        /// </summary>
        private readonly ILayerUpdateBehaviour m_layerUpdateBehaviour;

        /// <summary>
        /// Whether the layer is hidden or shown.
        /// </summary>
        private bool m_isVisible;

        private bool m_isSelectionEnabled;

        protected bool m_IsColourised;
        protected System.Drawing.Color m_ColouriseColour;

        #region Events

        /// <summary>
        /// Occurs when the layers settings have changed.
        /// </summary>
        public event ViewLayerChangedEventHandler ViewLayerChanged;

        #endregion

        /// <summary>
        /// Initialises a new instance of the <see cref="BasicViewLayer"/> class.
        /// </summary>
        protected BasicViewLayer(string layerName, ILayerUpdateBehaviour updateBehaviour) : base(false)
        {
            // A null name is rejected here, so LayerName is never null afterwards.
            LayerName = layerName ?? throw new ArgumentNullException("LayerName");

            // One visitor per layer, holding a reference back to this layer so Refresh can route
            // into UpdateBehaviour.
            m_layerRefresher = new LayerRefreshBehaviourVisitor(this);
            // A null behaviour falls back to ClearSelectionOnUpdate, so m_layerUpdateBehaviour is
            // never null and Refresh never needs a null check.
            m_layerUpdateBehaviour = updateBehaviour??new ClearSelectionOnUpdate();

            // Set through the properties rather than the fields. m_isVisible starts false, so this
            // counts as a change and runs both notifications. No ViewLayerChanged handler can be
            // attached this early.
            IsVisible = true;
            IsSelectionEnabled = true;
        }

        /// <summary>
        /// Starts as Extent3D.Zero until a subclass assigns a real extent.
        /// </summary>
        public I3DExtent Extent { get; protected set; } = Extent3D.Zero;

        /// <summary>
        /// Gets the layer name.
        /// </summary>
        /// <value>
        /// Name of the layer.
        /// </value>
        public string LayerName { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="BasicViewLayer"/>
        /// is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the layer is shown; otherwise <c>false</c>.
        /// </value>
        /// <remarks>
        /// Raises the <see cref="ViewLayerChanged"/> event, if this is changed.
        /// </remarks>
        public bool IsVisible
        {
            get => this.m_isVisible;
            set
            {
                // Only a real change notifies, so setting the same value twice raises nothing the
                // second time.
                if (value != m_isVisible)
                {
                    m_isVisible = value;

                    notifyPropertyChanged(() => IsVisible);

                    // Visibility changes what is drawn, so listeners to ViewLayerChanged are told
                    // as well as property bindings.
                    NotifyViewLayerChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether this layer is selectable.
        /// </summary>
        /// <value>
        /// The selectable.
        /// </value>
        public virtual bool IsSelectionEnabled
        {
            get => this.m_isSelectionEnabled;
            set
            {
                // Unlike IsVisible, this notifies even when the value is unchanged. It never
                // raises ViewLayerChanged.
                this.m_isSelectionEnabled = value;
                notifyPropertyChanged("IsSelectionEnabled");
            }
        }

        #region Paint overrides

        /// <summary>
        /// Paints the specified context.
        /// </summary>
        /// <param name="context">The context to paint into.</param>
        /// <param name="skipFactor">the skip factor between points</param>
        public virtual void Paint(IGraphics context, int skipFactor)
        {
            // The base Paint overloads throw, so a layer must override each overload its callers
            // use.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Paint the plane of bounds as a surface
        /// </summary>
        /// <param name="context"></param>
        public virtual void Paint(IGraphics context, float maxHeight, float minHeight)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Paints the specified context.
        /// </summary>
        /// <param name="context">The context to paint into.</param>
        /// <param name="topLeft">The top left bound.</param>
        /// <param name="bottomRight">The bottom right bound.</param>
        public virtual void Paint(IGraphics context, I2DCoordinate topLeft, I2DCoordinate bottomRight)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Selection overrides

        /// <summary>
        /// All selection members below throw unless overridden. A selectable layer must override
        /// the ones it is asked for.
        /// </summary>
        public virtual void UpdateSelectionFromPlanarBounds(PlanarSelector theSelection)
        {
            throw new NotImplementedException();
        }
        public virtual bool TryUpdateSelectionUsingSpecificPoint(I3DCoordinate point, bool maintainCurrentSelection, out List<I3DCoordinate> selectedPoints)
        {
            throw new NotImplementedException();
        }
        public virtual List<I3DCoordinate> UpdateSelectionFromPoint(Vector3d a, Vector3d n, bool maintainCurrentSelection)
        {
            throw new NotImplementedException();
        }
        public virtual void ClearSelectedPoints()
        {
            throw new NotImplementedException();
        }

        public virtual List<I3DCoordinate> UpdateSelectionFromPolygonalSelectorWithReturn(PolygonalSelector poly)
        {
            throw new NotImplementedException();
        }
        public virtual void UpdateSelectionFromPolygonalSelector(PolygonalSelector poly)
        {
            throw new NotImplementedException();
        }
        public virtual List<I3DCoordinate> GetSelectionFromPolygonSelector(PolygonalSelector poly)
        {
            throw new NotImplementedException();
        }

        public virtual void UpdateSelectionFromXYBounds(I2DCoordinate topLeft, I2DCoordinate bottomRight)
        {
            throw new NotImplementedException();
        }
        public virtual void SingleSelectionFromXY(I2DCoordinate point)
        {
            throw new NotImplementedException();
        }
        public virtual void PolygonSelectionFromXYPoints(IEnumerable<I2DCoordinate> vertices)
        {
            throw new NotImplementedException();
        }

        public virtual Vector3d GetLineIntersectionPoint(Vector3d a, Vector3d n)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Updates the layer where necessary.
        /// </summary>
        /// <remarks>
        /// This is called by the <see cref="LayerRefreshBehaviourVisitor"/> for every update behaviour.
        /// </remarks>
        protected virtual void UpdateBehaviour(ILayerUpdateBehaviour behaviour)
        {
        }

        /// <summary>
        /// Double dispatch: the behaviour's Accept picks the matching Visit overload, which calls
        /// UpdateBehaviour. Nothing updates until a subclass calls this.
        /// </summary>
        protected void Refresh()
        {
            m_layerUpdateBehaviour.Accept(m_layerRefresher);
        }

        /// <summary>
        /// Notifies layer changed.
        /// </summary>
        protected void NotifyViewLayerChanged()
        {
            // With no subscribers this does nothing. The sender is always this layer and the args
            // are always empty.
            ViewLayerChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Layer refresh method. This is to update the layer only when required, i.e. when
        /// a call to Refresh() has been performed.
        /// </summary>
        /// <seealso cref="UserInterfaceLibrary._3DViewer.Layers.ILayerUpdateBehaviourVisitor" />
        private class LayerRefreshBehaviourVisitor : ILayerUpdateBehaviourVisitor
        {
            /// <summary>
            /// The base viewer layer
            /// </summary>
            private BasicViewLayer m_baseViewerLayer;

            /// <summary>
            /// Initialises a new instance of the
            /// <see cref="BasicViewLayer.LayerRefreshBehaviourVisitor"/> class.
            /// </summary>
            /// <param name="layer">The layer.</param>
            public LayerRefreshBehaviourVisitor(BasicViewLayer layer)
            {
                m_baseViewerLayer = layer;
            }

            /// <summary>
            /// Visits the specified behaviour. Triggers the
            /// <see cref="BasicViewLayer.UpdateBehaviour(ILayerUpdateBehaviour)"/> method.
            /// </summary>
            /// <param name="behaviour">The behaviour.</param>
            public void Visit(NoRefreshOnUpdate behaviour)
            {
                // All three Visit overloads reach the same hook as ILayerUpdateBehaviour, so an
                // override that needs the kind must test the runtime type.
                m_baseViewerLayer.UpdateBehaviour(behaviour);
            }

            /// <summary>
            /// Visits the specified behaviour. Triggers the
            /// <see cref="BasicViewLayer.UpdateBehaviour(ILayerUpdateBehaviour)"/> method.
            /// </summary>
            /// <param name="behaviour">The behaviour.</param>
            public void Visit(RetainSelectionOnUpdate behaviour)
            {
                m_baseViewerLayer.UpdateBehaviour(behaviour);
            }

            /// <summary>
            /// Visits the specified behaviour. Triggers the
            /// <see cref="BasicViewLayer.UpdateBehaviour(ILayerUpdateBehaviour)"/> method.
            /// </summary>
            /// <param name="behaviour">The behaviour.</param>
            public void Visit(ClearSelectionOnUpdate behaviour)
            {
                m_baseViewerLayer.UpdateBehaviour(behaviour);
            }
        }
    }
}
