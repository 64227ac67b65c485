/*
 * Models a 3D viewing camera as a position, a target and a unit viewing direction. It also keeps
 * right and up axes, and pitch and yaw angles measured from the world forward direction (0,1,0).
 * TargetFocused selects the mode. When true, the target stays put and the position orbits or zooms
 * around it. When false, the position leads and the target is placed relative to it. SetTarget and
 * SetPosition derive the direction from the two points, then pitch and yaw, then the axes. The
 * rotation methods go the other way: they change pitch and yaw, rebuild the direction and then
 * move one of the two points. Lock flags gate translation and rotation, and most state changes
 * raise OnCameraChange.
 */
using System;

using UtilitiesLib;
using UtilitiesLib.Extensions;

using UserInterfaceLibrary.Graphics;

using MathsLib;

namespace UserInterfaceLibrary._3DViewer
{
    /// <summary>
    /// Provides a representation of rhino camera which allow verification of behaviours against the Rhino viewer
    /// </summary>
    public class GenericCamera : ICamera, IDisposable
    {
        #region Static Factory

        /// <summary>
        /// Creation helpers, because the constructors are private.
        /// </summary>
        public static class Factory
        {
            public static ICamera CreateCamera(Vector3d target = null, Vector3d position = null)
            {
                return new GenericCamera(position: position, target: target);
            }

            /// <summary>
            /// The target is placed one direction vector beyond the position, or beyond the origin
            /// when no position is given. For example, position (1,0,0) and direction (0,2,0) give
            /// target (1,2,0). SetTarget normalises the stored direction, so the length of
            /// direction only sets how far away the target is.
            /// </summary>
            public static ICamera CreateCameraWithDirection(Vector3d direction, Vector3d position = null)
            {
                return new GenericCamera(position: position, target: (position ?? s_DefaultPosition) + direction) { TargetFocused = false };
            }

            public static ICamera CreateCameraWithTarget(Vector3d target, Vector3d position = null)
            {
                // The object initializer runs after the constructor, so construction itself always
                // runs with TargetFocused false.
                return new GenericCamera(position: position, target: target) { TargetFocused = true };
            }
        }

        #endregion

        #region Constants

        /// <summary>
        /// Multiplies the incremental pitch and yaw deltas in RecalculateRotate; a value of 1
        /// leaves them unchanged.
        /// </summary>
        private const float s_CameraSensitivity = 1f;

        private const double s_PerspectiveNearClipDistance = 0.1; // minimum is zero, but that can cause issues so display seems to default to 0.1 instead

        private const double s_OrthographicNearClipDistance = -100; // minimum is zero, so we must default to a negative distance

        private const double s_FarClipDistance = 5e6; // We don't really need a max far clip distance (which displays at 50,000) but use 5 million for style

        /// <summary>
        /// Combined with the forward direction, it also gives the default target (0,1,0).
        /// </summary>
        private static readonly Vector3d s_DefaultPosition = new Vector3d(0, 0, 0);

        /// <summary>
        /// The initial forward position of the ViewPort3D camera (0, 1, 0) Y-forward.
        /// </summary>
        /// <remarks>
        /// This is to match the default Rhino behaviour
        /// </remarks>
        private static readonly Vector3d s_DefaultWorldForwardDirection = new Vector3d(0, 1, 0);

        /// <summary>
        /// A dolly step is move × distanceToTarget / 25, so move 1 at distance 50 moves 2 units.
        /// </summary>
        private const double s_ForwardBackwardScalar = 25;

        /// <summary>
        /// A pan step is move × distanceToTarget / 100, so move 1 at distance 200 shifts 2 units.
        /// </summary>
        private const double s_PanScalar = 100;

        #endregion

        #region Camera Params

        private readonly ProjectionType s_DefaultProjectionMode = ProjectionType.Perspective;

        #region Axis and Directions

        /// <summary>
        /// Unit vector from CameraPosition toward Target, re-derived by SetTarget, SetPosition and
        /// TryUpdateCameraDirection.
        /// </summary>
        private Vector3d m_CameraDirection;
        /// <summary>
        /// Up and right are derived from WorldUp and the direction in RecalculateCameraAxis, and
        /// Pan moves along them.
        /// </summary>
        private Vector3d m_CameraUp;
        private Vector3d m_CameraRight;

        #endregion

        #region Rotations

        /// <summary>
        /// The Pitch and Yaw setters shift a value that is out of range by one full turn, keeping
        /// them near the range 0 to 2π.
        /// </summary>
        private Angle m_Yaw = 0;
        private Angle m_Pitch = 0;

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// The direction is set before SetTarget runs. When the target equals the position,
        /// SetTarget keeps that direction and puts the target one unit ahead of it. The default
        /// target is (0,1,0) whatever the position. For example, position (0,5,0) with no target
        /// gives direction (0,-1,0). No handler is attached yet, so the change event does nothing
        /// here.
        /// </summary>
        private GenericCamera(Vector3d position = null, Vector3d target = null)
        {
            ProjectionMode = s_DefaultProjectionMode;

            TargetFocused = false;

            CameraPosition = position ?? s_DefaultPosition;
            m_CameraDirection = s_DefaultWorldForwardDirection.Copy();
            RecalculateCameraAxis();
            SetTarget(target ?? (s_DefaultPosition + s_DefaultWorldForwardDirection));

        }

        /// <summary>
        /// Only position, target, projection and focus mode are carried over; lock flags and
        /// OnCameraChange handlers are not. Pitch, yaw and axes are re-derived through SetTarget.
        /// </summary>
        private GenericCamera(GenericCamera other)
            : this(other.CameraPosition.Copy(), other.Target.Copy())
        {
            SetProjection(other.ProjectionMode);

            TargetFocused = other.TargetFocused;
        }

        #endregion

        #region Lock Camera Interactions

        public void Lock(CameraLocks lockType)
        {
            Lock(lockType, isLocked: true);
        }

        public void Unlock(CameraLocks lockType)
        {
            Lock(lockType, isLocked: false);
        }

        /// <summary>
        /// Overwrites all three lock flags from the given snapshot.
        /// </summary>
        public void ResetLocks(CameraLockState locks)
        {
            LockTranslation = locks.LockTranslation;
            LockVerticalRotation = locks.LockVerticalRotation;
            LockHorizontalRotation = locks.LockHorizontalRotation;
        }

        #endregion

        #region Push Locks 

        /// <summary>
        /// A single saved slot, so a second push replaces the first.
        /// </summary>
        private CameraLockState m_PushedLockBehaviour;

        public void PushCurrentLockBehaviour()
        {
            m_PushedLockBehaviour = new CameraLockState(this);
        }

        public void RestorePushedLockBehaviour()
        {
            // A restore applies only once, because the slot is cleared afterwards.
            if (m_PushedLockBehaviour != null)
            {
                ResetLocks(m_PushedLockBehaviour);
                m_PushedLockBehaviour = null;
            }
        }

        #endregion

        #region Camera Projections

        public ProjectionType ProjectionMode { get; private set; } = ProjectionType.Perspective;

        public Angle FieldOfViewY
        {
            // Fixed at 45°; FieldOfViewWidthAtTarget and MoveToExtent both depend on it.
            get { return Angle.CreateFromDegrees(45); }
        }

        /// <summary>
        /// Horizontal width of the view at the target
        /// </summary>
        public double FieldOfViewWidthAtTarget
        {
            // Equals 2·tan(22.5°)·distance, about 0.828 × distance. A target 10 units away gives
            // about 8.28.
            get { return 2 * Math.Tan(FieldOfViewY / 2) * OffsetToCamera(Target).Magnitude; }
        }

        public double FarClipDistance
        {
            get { return s_FarClipDistance; }
        }

        public double NearClipDistance
        {
            get
            {
                // Any projection type other than these two throws.
                switch (ProjectionMode)
                {
                    case ProjectionType.Perspective:
                        return s_PerspectiveNearClipDistance;

                    case ProjectionType.Othographic:
                        return s_OrthographicNearClipDistance;

                    default:
                        throw new NotImplementedException($"Projection type {ProjectionMode} was not recognised");
                }
            }
        }

        public void SetProjection(ProjectionType projection)
        {
            ProjectionMode = projection;

            this.OnCameraChange?.Invoke();
        }

        #endregion

        #region Camera Axis Vectors

        public Vector3d WorldUp
        {
            get
            {
                // World up flips to −Z when pitch lies in (π/2, 3π/2], that is, once the camera
                // has turned past vertical. For example, pitch π gives −Z. The axes and the pitch
                // and yaw maths all read this value.
                if (Pitch.InPositiveRadians > (Math.PI / 2)
                    && Pitch.InPositiveRadians <= (3 * Math.PI / 2))
                    return Vector3d.Zhat * -1;
                else
                    return Vector3d.Zhat;
            }
        }

        #endregion


        #region Camera Position and Direction

        public Vector3d GetCameraDirection()
        {
            return m_CameraDirection;
        }

        /// <summary>
        /// Returns the translation from the position of the camera to the provided point 
        /// </summary>
        /// <param name="t">The point which the camera is aimed at</param>
        /// <returns></returns>
        private Vector3d OffsetToCamera(Vector3d t)
        {
            return t - CameraPosition;
        }

        public double? DistanceToTarget
        {
            get
            {
                // It is null in free-look mode, because there the target only marks the direction.
                if (!TargetFocused)
                    return null;

                return OffsetToCamera(Target).Magnitude;
            }
        }

        public Vector3d CameraPosition { get; private set; }

        public Vector3d Target { get; private set; }

        /// <summary>
        /// Flag to indicate the camera direction should be determined by the viewport center or the camera
        /// </summary>
        /// <remarks>If the camera position or the viewport position are changed, the other value will not be changed.
        /// The value therefore is used as a flag to determine which of the other values value should be recalculated. If false, the 
        /// Target position will be recalculated, so the camera rotates around. If true, the CameraPosition will be calculated, and the camera will
        /// rotate around the focus point, known as the zoom camera behaviour.</remarks>
        public bool TargetFocused
        {
            get;
            set;
        }

        /// <summary>
        /// Angle to rotate the view about the vertical axis
        /// </summary>
        /// <remarks>
        /// This is calculated from the most recent RotateVertical, RotateHorizontal or Rotate invocation
        /// for scenarios which require linear/interpolated camera movements
        /// </remarks>
        private Angle Pitch
        {
            get { return m_Pitch; }
            set
            {
                // For example, −0.5 rad becomes 2π − 0.5.
                if (value < 0) m_Pitch = value + 2 * Math.PI;
                else if (value >= Angle.Pi.InRadians * 2) m_Pitch = (value - 2 * Math.PI);
                else m_Pitch = value;
            }
        }

        /// <summary>
        /// Angle to rotate the view about the horizontal axis
        /// </summary>
        /// <remarks>
        /// This is calculated from the most recent RotateVertical, RotateHorizontal or Rotate invocation
        /// for scenarios which require linear/interpolated camera movements
        /// </remarks>
        private Angle Yaw
        {
            get { return m_Yaw; }
            set
            {
                // The upper check uses >, so exactly 2π is kept for yaw, whereas pitch wraps it to
                // 0.
                if (value < 0) m_Yaw = value + 2 * Math.PI;
                else if (value > Angle.Pi.InRadians * 2) m_Yaw = (value - 2 * Math.PI);
                else m_Yaw = value;
            }
        }

        /// <summary>
        /// These flags change only through Lock, Unlock, ResetLocks, RestorePushedLockBehaviour and
        /// ResetFrom.
        /// </summary>
        public bool LockTranslation { get; private set; }

        public bool LockHorizontalRotation { get; private set; }

        public bool LockVerticalRotation { get; private set; }

        #endregion

        #region Reconfigure Postion and View

        /// <summary>
        /// The step is proportional to the current distance to the target. In focused mode the
        /// target stays fixed and SetPosition re-aims at it. In free mode both points move along
        /// the direction. SetPosition and SetTarget each raise OnCameraChange, so listeners can be
        /// notified up to three times per call.
        /// </summary>
        public void MoveForwardAndBackward(double move)
        {
            if (this.LockTranslation)
                return;

            double distanceFromTarget = OffsetToCamera(Target).Magnitude;
            Vector3d offset = m_CameraDirection * move * distanceFromTarget / s_ForwardBackwardScalar;

            if (TargetFocused)
            {
                // A forward step that would leave 1 unit or less to the target is ignored. For
                // example, at distance 25 a move of 24.5 gives an offset of 24.5, leaving 0.5, so
                // nothing happens. Backward steps are never blocked here.
                if (move > 0 && (distanceFromTarget - offset.Magnitude) <= 1)
                    return;

                SetPosition(CameraPosition + offset);
            }
            else
            {
                SetPosition(CameraPosition + offset);
                SetTarget(CameraPosition + m_CameraDirection);
            }

            this.OnCameraChange?.Invoke();
        }

        public void PanLeftRight(double move)
        {
            Pan(moveUpDown: 0, moveLeftRight: move);
        }

        public void PanUpDown(double move)
        {
            Pan(moveUpDown: move, moveLeftRight: 0);
        }

        public void Pan(double moveUpDown, double moveLeftRight)
        {
            if (this.LockTranslation)
                return;

            //amount of movement depends on perpendicular distance to camera
            double distance = OffsetToCamera(Target).Magnitude;

            // Position and target move by the same vector, so the viewing direction is unchanged.
            Vector3d translation = ((m_CameraUp * moveUpDown) + (m_CameraRight * moveLeftRight)) * distance / s_PanScalar;

            // The new target is captured before SetPosition, because in free mode SetPosition
            // resets Target to the position plus the direction.
            Vector3d target = Target + translation;
            SetPosition(CameraPosition + translation);
            SetTarget(target);

            this.OnCameraChange?.Invoke();
        }

        public void RotateVertical(Angle delta)
        {
            // Zero deltas are skipped, so no rotation and no event happen.
            if (LockVerticalRotation || delta == 0)
                return;

            RecalculateRotate(vertical: delta, horizontal: 0, IsIncrementalChange: true);
        }

        public void RotateHorizontal(Angle delta)
        {
            if (LockHorizontalRotation || delta == 0)
                return;

            RecalculateRotate(vertical: 0, horizontal: delta, IsIncrementalChange: true);
        }

        public void Rotate(Angle deltaVertical, Angle deltaHorizontal)
        {
            // Locked components are zeroed rather than rejecting the whole call. The event is
            // raised even when both deltas end up zero.
            if (this.LockVerticalRotation)
                deltaVertical = 0;

            if (this.LockHorizontalRotation)
                deltaHorizontal = 0;

            if (deltaVertical != 0 || deltaHorizontal != 0)
                RecalculateRotate(vertical: deltaVertical, horizontal: deltaHorizontal, IsIncrementalChange: true);

            this.OnCameraChange?.Invoke();
        }


        public void MoveToExtent(double boundingSphereRadius, Vector3d centreOfBoundingSphere, Vector3d cameraDirection = null)
        {
            // Sets the distance so that the sphere radius fills half the 45° vertical view: r /
            // tan(22.5°) ≈ 2.414·r. A radius of 10 gives about 24.14.
            double distanceToCamera = (boundingSphereRadius) / Math.Tan(FieldOfViewY / 2); //calculate estimated heigh

            // The target is assigned directly, and the position is then placed behind it along the
            // direction in both focus modes. A zero radius gives a zero translation, and
            // UpdateCameraPosition then leaves the position unchanged.
            Target = centreOfBoundingSphere;

            var translation = (cameraDirection?.Normalised ?? m_CameraDirection) * distanceToCamera;

            UpdateCameraPosition(translation);

            RecalculatePitchAndYaw();

            this.OnCameraChange?.Invoke();
        }

        #region Helpers

        private void Lock(CameraLocks lockType, bool isLocked)
        {
            switch (lockType)
            {
                case CameraLocks.All:
                    LockTranslation = isLocked;
                    LockHorizontalRotation = isLocked;
                    LockVerticalRotation = isLocked;
                    break;
                case CameraLocks.Translation:
                    LockTranslation = isLocked;
                    break;
                case CameraLocks.Rotation:
                    LockHorizontalRotation = isLocked;
                    LockVerticalRotation = isLocked;
                    break;
                case CameraLocks.HorizontalRotation:
                    LockHorizontalRotation = isLocked;
                    break;
                case CameraLocks.VerticalRotation:
                    LockVerticalRotation = isLocked;
                    break;
                default:
                    // Any unknown lock kind throws.
                    throw new NotImplementedException($"Lock type {lockType} was not recognised");
            }
        }

        #endregion


        #endregion

        #region Camera Switch

        /// <summary>
        /// Event to be raised whenver source camera changes state
        /// </summary>
        public Action OnCameraChange { get; set; }

        public ICamera Clone()
        {
            return new GenericCamera(this);
        }

        public void ResetFrom(ICamera camera)
        {
            // Cameras of any other type are ignored, with no state change and no event.
            var other = camera as GenericCamera;
            if (other != null)
            {
                // Pitch and yaw are copied as fields, bypassing the wrapping setters. This
                // instance's own OnCameraChange handlers stay attached.
                m_CameraDirection = other.m_CameraDirection;
                m_CameraRight = other.m_CameraRight;
                m_CameraUp = other.m_CameraUp;
                m_Yaw = other.m_Yaw;
                m_Pitch = other.m_Pitch;

                LockTranslation = other.LockTranslation;
                LockHorizontalRotation = other.LockHorizontalRotation;
                LockVerticalRotation = other.LockVerticalRotation;

                ProjectionMode = other.ProjectionMode;
                CameraPosition = other.CameraPosition;
                Target = other.Target;
                TargetFocused = other.TargetFocused;

                this.OnCameraChange?.Invoke();
            }
        }

        public void SetTarget(Vector3d target)
        {
            // A target at the camera position cannot define a direction. In that case the old
            // direction is kept and the target is placed one unit ahead of the camera.
            if (!CameraPosition.Equals(target))
            {
                m_CameraDirection = OffsetToCamera(target).Normalised;
                // CorrectWhenZAligned may adjust the target, so the direction is recomputed from
                // the adjusted target on the next line.
                Target = target.CorrectWhenZAligned(m_CameraDirection);
                m_CameraDirection = OffsetToCamera(Target).Normalised;

                // Pitch is updated before the axes, because RecalculateCameraAxis reads WorldUp,
                // which depends on Pitch.
                RecalculatePitchAndYaw();
                RecalculateCameraAxis();
            }
            else
                Target = CameraPosition + m_CameraDirection;

            this.OnCameraChange?.Invoke();
        }

        public void SetPosition(Vector3d position)
        {
            // In focused mode the target stays fixed and the camera re-aims at it; this branch
            // does not check LockTranslation. If the new position equals the target, the call
            // falls through to the free-mode branch.
            if (TargetFocused && !position.Equals(Target))
            {
                m_CameraDirection = (Target - position).Normalised;
                CameraPosition = position.CorrectWhenZAligned(m_CameraDirection);
                m_CameraDirection = OffsetToCamera(Target).Normalised;

                RecalculatePitchAndYaw();
                RecalculateCameraAxis();
            }
            else if (!this.LockTranslation)
            {
                // In free mode the target ends up exactly one unit ahead. Later Pan and
                // MoveForwardAndBackward steps therefore scale with a distance of 1.
                CameraPosition = position;
                Target = CameraPosition + m_CameraDirection;
            }

            this.OnCameraChange?.Invoke();
        }

        public void SetDirection(Vector3d direction)
        {
            // Keeps the current camera-to-target distance, so only the orientation changes.
            var translation = (direction.Normalised) * OffsetToCamera(Target).Magnitude;

            if (TargetFocused)
                UpdateCameraPosition(translation);
            else
                UpdateCameraTarget(translation);

            RecalculatePitchAndYaw();

            this.OnCameraChange?.Invoke();
        }

        /// <summary>
        /// Rotates the view about the provided world axis
        /// </summary>
        /// <param name="vertical"></param>
        /// <param name="horizontal"></param>
        public void SetRotation(Angle vertical, Angle horizontal)
        {
            // It is absolute and does nothing if either rotation axis is locked.
            if (LockVerticalRotation || LockHorizontalRotation)
                return;

            RecalculateRotate(vertical: vertical, horizontal: horizontal, IsIncrementalChange: false);
        }

        #endregion

        #region Recalculate

        private void RecalculatePitchAndYaw()
        {
            // The pitch expression reads WorldUp as set by the previous pitch. The yaw line reads
            // it from the pitch just assigned.
            Vector2d cameraDir2D = new Vector2d(m_CameraDirection.X, m_CameraDirection.Y);
            Vector2d forwardDir2D = new Vector2d(s_DefaultWorldForwardDirection.X, s_DefaultWorldForwardDirection.Y);
            // Subtracts the angle of the forward direction (π/2) from the polar angle of the
            // direction. For example, direction (0,1,0) gives 0, looking straight down (0,0,−1)
            // gives π/2, and looking straight up gives −π/2, which wraps to 3π/2.
            Pitch = Angle.CreateFromRadians(Math.Atan2(cameraDir2D.Magnitude * WorldUp.Z, m_CameraDirection.Z)
                - Math.Atan2(forwardDir2D.Magnitude, s_DefaultWorldForwardDirection.Z));

            // The forward reference has its Y component flipped when world up is −Z, keeping yaw
            // consistent once the camera is past vertical.
            Vector2d yawToCameraDirection = new Vector2d(s_DefaultWorldForwardDirection.X, s_DefaultWorldForwardDirection.Y * WorldUp.Z);
            Yaw = cameraDir2D.AngleBetween(yawToCameraDirection);
        }

        private void RecalculateCameraAxis()
        {
            // Right is perpendicular to both world up and the direction. Up then completes the
            // frame, so it lies in the plane of the direction and world up.
            m_CameraRight = WorldUp.Cross(m_CameraDirection).Normalised;
            m_CameraUp = m_CameraDirection.Cross(m_CameraRight).Normalised;
        }

        /// <summary>
        /// The translation is the position-to-target vector, so the camera is placed that far
        /// behind the fixed target.
        /// </summary>
        private void UpdateCameraPosition(Vector3d translation)
        {
            if (TryUpdateCameraDirection(ref translation))
                CameraPosition = Target - translation;
        }

        /// <summary>
        /// Here the position stays fixed and the target is placed at the end of the translation.
        /// </summary>
        private void UpdateCameraTarget(Vector3d translation)
        {
            if (TryUpdateCameraDirection(ref translation))
                Target = CameraPosition + translation;
        }

        /// <summary>
        /// The corrected vector is written back through ref, so callers place the point using the
        /// corrected length and direction. A zero vector changes nothing and returns false.
        /// </summary>
        private bool TryUpdateCameraDirection(ref Vector3d direction)
        {
            if (direction.IsZero())
                return false;

            direction = direction.CorrectWhenZAligned(direction);
            m_CameraDirection = direction.Normalised;

            RecalculateCameraAxis();

            return true;
        }

        private void RecalculateRotate(Angle vertical, Angle horizontal, bool IsIncrementalChange)
        {
            // In absolute mode, yaw is multiplied by WorldUp.Z, so it is mirrored when the camera
            // is past vertical. Incremental deltas go through the wrapping setters.
            if (!IsIncrementalChange)
            {
                Pitch = vertical;
                Yaw = horizontal * WorldUp.Z;
            }
            else
            {
                Pitch += s_CameraSensitivity * vertical;
                Yaw += s_CameraSensitivity * horizontal;
            }

            var translation = CalculateRotatedCameraToTargetTranslation();

            // In focused mode the camera orbits the target; otherwise the target swings around the
            // camera. The current distance is kept either way.
            if (TargetFocused)
                UpdateCameraPosition(translation);
            else
                UpdateCameraTarget(translation);

            this.OnCameraChange?.Invoke();
        }

        private Vector3d CalculateRotatedCameraToTargetTranslation()
        {
            Vector3d forward = s_DefaultWorldForwardDirection;
            // Yaw turns the world forward direction about +Z. The pitch axis is the horizontal
            // vector perpendicular to that yawed forward direction. For example, yaw 0 and pitch 0
            // give (0,1,0) scaled by the current distance.
            Vector3d yawed = MathsLib.RotationRealMatrix.ArbitraryAxisRotationMatrix(Yaw, Vector3d.Zhat) * forward;
            Vector3d pitchAxis = yawed.Cross(Vector3d.Zhat).Normalised;
            Vector3d pitched = MathsLib.RotationRealMatrix.ArbitraryAxisRotationMatrix(Pitch, pitchAxis) * yawed;
            Vector3d rotatedDirection = pitched.Normalised;

            return rotatedDirection * OffsetToCamera(Target).Magnitude;
        }

        #endregion

        #region IDisposable Support

        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Dropping the handlers stops further change notifications; repeated Dispose
                    // calls are ignored.
                    OnCameraChange = null;
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }


}
