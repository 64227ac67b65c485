using System.IO;
using PointsLib.Targets.ProcessTargetCommands;
using PointsLib.ControlPoints.ShapeData;
using PointsLib.Targets;
using System.Runtime.Serialization;

namespace PointsLib.ControlPoints.TimeAssociation
{
    /// <summary>
    /// When Processed for the first time akes points of interest from an accompaning <see cref="PointCloud{ITargetPoint}"/>
    /// for a target that measured in space by applying an at least 3 point analysis when supplied with a surveyed 
    /// position on the target, diemnsions of the target and an corresponding path to a
    /// <see cref="PointCloud{ITargetPoint}"/> for that target taking into account reflected intensity
    /// echo number, sphererical distance, and in the case of a given height 
    /// look for Phase 2 of the project where 'Normal components are anylised 
    /// to detect target edges if statistical methods based on 2 an 3 fail
    /// NB A control point requires at a minimum 3 points in a collection of 10 to be valid with a four point analysis requiting 4 in a collection
    /// of 10.
    /// </summary>
    /// <remarks>
    /// At present this class requires all <see cref="PointCloud{ITargetPoint}"/> information
    /// to be loaded at instantiation of the class; therefore if not careful could lead to
    /// large memory usage. This should be investigated.
    /// </remarks>
    public class ServerControlPointTimeAssociation : ControlPointTimeAssociationBase
    {
        /// <summary>
        /// Serialized as "FilePath". The points themselves are not stored and are reloaded from
        /// this path.
        /// </summary>
        [DataMember(Name = "FilePath")]
        public string Path { set; get; }

        I3DPointSet<ITargetPoint> _raw_points;
        public override I3DPointSet<ITargetPoint> RawPoints
        {
            get
            {
                // The cloud is loaded on first access and cached, so a later change to Path does
                // not reload it.
                return _raw_points ?? (_raw_points = PointCloud.CreateFromFile(Path));
            }
        }

        public ServerControlPointTimeAssociation(string path, ControlPoint control_point, I3DCoordinate scanner_position)
            : base(control_point, scanner_position)
        {
            // Path is set first so that anything reading RawPoints during target creation or
            // processing finds a file to load.
            Path = path;


            LocalTarget = TrueShapeData.CreateTarget(this);
            if (ProcessOnLoadingData) ProcessTarget();

        }

        /// <summary>
        /// Used only by DeepClone. It skips target creation and processing.
        /// </summary>
        private ServerControlPointTimeAssociation()
        { }


        public override IControlPointTimeAssociation DeepClone()
        {
            ServerControlPointTimeAssociation icpta = new ServerControlPointTimeAssociation();
            icpta.Path = Path;
            // The cached points are not copied, so the clone reads its own cloud from Path on
            // first access.
            CloneBaseFields(icpta);
            return icpta;
        }
    }
}
