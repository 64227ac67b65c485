/*
 * Declares a 3D viewing camera: readable projection, field of view, clip distances and position,
 * target and world-up vectors; setters for each; relative pan, forward and backward and rotation
 * commands; fitting to a bounding sphere; lock controls; and Clone and ResetFrom for copying one
 * camera's state to another. Change notification is a delegate the caller assigns to
 * OnCameraChange, not an event.
 */
using System;

using MathsLib;

using PointsLib;

namespace UserInterfaceLibrary.Graphics
{
    /// <summary>
    /// Values passed to Lock and Unlock. The interface reads back three lock flags, one each for
    /// translation, horizontal rotation and vertical rotation, while Rotation and All are wider
    /// values accepted by the same calls.
    /// </summary>
    public enum CameraLocks { All, Translation, Rotation, HorizontalRotation, VerticalRotation }

    public interface ICamera : IDisposable
    {
        #region Get

        Vector3d GetCameraDirection(); // Derived

        // Properties
        ProjectionType ProjectionMode { get; }

        Angle FieldOfViewY { get; }
        double FieldOfViewWidthAtTarget { get; }

        double NearClipDistance { get; }
        double FarClipDistance { get; }

        double? DistanceToTarget { get; } // Derived

        Vector3d CameraPosition { get; }
        Vector3d Target { get; }
        Vector3d WorldUp { get; }

        bool TargetFocused { get; set; }

        Action OnCameraChange { get; set; }

        bool LockTranslation { get; }
        bool LockHorizontalRotation { get; }
        bool LockVerticalRotation { get; }

        #endregion

        #region Locking

        void Lock(CameraLocks lockType);
        void Unlock(CameraLocks lockType);
        void ResetLocks(UserInterfaceLibrary._3DViewer.CameraLockState locks);

        void PushCurrentLockBehaviour();
        void RestorePushedLockBehaviour();

        #endregion

        #region Set

        void SetProjection(ProjectionType projection);

        void SetPosition(Vector3d position);
        void SetTarget(Vector3d target);
        void SetDirection(Vector3d direction);

        void SetRotation(Angle vertical, Angle horizontal);

        #endregion
        
        #region Commands

        void MoveForwardAndBackward(double move);
        void PanLeftRight(double move);
        void PanUpDown(double move);
        void Pan(double moveUpDown, double moveLeftRight);

        void Rotate(Angle deltaVertical, Angle deltaHorizontal);
        void RotateVertical(Angle delta);
        void RotateHorizontal(Angle delta);
        
        /// <summary>
        /// cameraDirection is optional and defaults to null.
        /// </summary>
        void MoveToExtent(double boundingSphereRadius, Vector3d centreOfBoundingSphere, Vector3d cameraDirection = null);

        #endregion
        
        ICamera Clone();
        void ResetFrom(ICamera camera);
    }
}
