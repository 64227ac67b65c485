using MathsLib;
using MathsLib.ExtensionMethods;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part014
{
    public class RotationTests
    {
        static void Near(Vector3d expected, Vector3d actual)
        {
            Assert.True((expected - actual).Magnitude < 1e-9, $"expected {expected}, got {actual}");
        }

        static void Near(RealMatrix expected, RealMatrix actual)
        {
            for (int i = 0; i < expected.Rows; i++)
                for (int j = 0; j < expected.Columns; j++)
                    Assert.Equal(expected[i, j], actual[i, j], 9);
        }

        // The camera (001 GenericCamera) measures yaw and pitch of its direction as below and turns its forward
        // direction (0, 1, 0) back by them: the direction must come back.
        [Fact]
        public void ArbitraryAxisRotationTurnsTheCameraForwardBackToItsDirection()
        {
            Vector3d forward = new Vector3d(0, 1, 0);
            Near(new Vector3d(1, 0, 0), RotationRealMatrix.ArbitraryAxisRotationMatrix(Angle.PiBy2, Vector3d.Zhat) * forward);
            foreach (Vector3d direction in new[] { new Vector3d(1, 2, 0.5).Normalised, new Vector3d(-3, -1, -2).Normalised })
            {
                Vector2d direction2D = new Vector2d(direction.X, direction.Y);
                Angle pitch = Angle.CreateFromRadians(Math.Atan2(direction2D.Magnitude, direction.Z) - Math.PI / 2);
                Angle yaw = direction2D.AngleBetween(new Vector2d(0, 1));
                Vector3d yawed = RotationRealMatrix.ArbitraryAxisRotationMatrix(yaw, Vector3d.Zhat) * forward;
                Vector3d pitched = RotationRealMatrix.ArbitraryAxisRotationMatrix(pitch, yawed.Cross(Vector3d.Zhat).Normalised) * yawed;
                Near(direction, pitched);
            }
            Vector3d axis = new Vector3d(1, -2, 2);
            RealMatrix r = RotationRealMatrix.ArbitraryAxisRotationMatrix(Angle.CreateFromDegrees(73), axis);
            Near(axis, r * axis);
            Assert.Equal(1, r.Determinant(), 12);
            Near(RealMatrix.CreateIdentity(3), r * r.Transpose());
        }

        [Fact]
        public void QuaternionsFromAndToRotationMatricesCompose()
        {
            // Rotations by 40 degrees about (1, 1, 0) and by 179 degrees about (0.2, -1, 3) (w near 0: another branch).
            Quaternion p = new Quaternion(Math.Cos(Math.PI / 9), Math.Sin(Math.PI / 9) / Math.Sqrt(2), Math.Sin(Math.PI / 9) / Math.Sqrt(2), 0);
            Vector3d k = new Vector3d(0.2, -1, 3).Normalised;
            double h = 179 * Math.PI / 360;
            Quaternion q = new Quaternion(Math.Cos(h), Math.Sin(h) * k.X, Math.Sin(h) * k.Y, Math.Sin(h) * k.Z);
            Assert.Equal(40, p.Angle().InDegrees, 9);
            Assert.Equal(179, q.Angle().InDegrees, 9);

            foreach (Quaternion rotation in new[] { p, q })
            {
                RealMatrix m = rotation.ToRotationMatrix();
                Near(rotation.Rotate(new Vector3d(1, 2, 3)), m * new Vector3d(1, 2, 3));
                RealMatrix transform = RealMatrix.CreateIdentity(4);
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        transform[i, j] = m[i, j];
                transform[0, 3] = 5;
                Near(m, Quaternion.FromRotationMatrix(transform).ToRotationMatrix());
                Assert.Equal(0, (Quaternion.FromRotationMatrix(m) / rotation).Angle().InRadians, 6);
            }

            Near(p.ToRotationMatrix() * q.ToRotationMatrix(), (p * q).ToRotationMatrix());
            Near(p.Rotate(q.Rotate(new Vector3d(-1, 4, 2))), (p * q).Rotate(new Vector3d(-1, 4, 2)));
            Near(q.ToRotationMatrix(), (q * p / p).ToRotationMatrix());
            Assert.Equal(0, (q / new Quaternion(-q.W, -q.X, -q.Y, -q.Z)).Angle().InRadians, 9);
            Near(new Vector3d(1, 2, 3), q.Conjugate.Rotate(q.Rotate(new Vector3d(1, 2, 3))));
        }

        // 004 calibration: the pseudoinverse of a rigid transform, tidied, is its exact inverse; it is stored in settings as text.
        [Fact]
        public void RigidTransformsInvertTidilyAndPrintRowMajor()
        {
            RealMatrix t = RealMatrix.CreateIdentity(4);
            RealMatrix r = RotationRealMatrix.ArbitraryAxisRotationMatrix(Angle.CreateFromDegrees(30), Vector3d.Xhat);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    t[i, j] = r[i, j];
            t[0, 3] = 10; t[1, 3] = -2; t[2, 3] = 0.5;
            RealMatrix inverse = t.Pseudoinverse().TidyLastRowIn4x4();
            Assert.Equal(new[] { 0.0, 0, 0, 1 }, new[] { inverse[3, 0], inverse[3, 1], inverse[3, 2], inverse[3, 3] });
            Near(RealMatrix.CreateIdentity(4), inverse * t);

            RealMatrix m = RealMatrix.CreateZeros(2, 3);
            m[0, 1] = 1.5; m[1, 2] = -0.1;
            Assert.Equal("0,1.5,0;0,0,-0.1", m.ToStringRowMajorOrder(",", ";"));
        }

        [Fact]
        public void ZAlignedDirectionsAreCorrectedSoTheCameraKeepsARightAxis()
        {
            Vector3d down = new Vector3d(0, 0, -25);
            Vector3d corrected = down.CorrectWhenZAligned(down);
            Assert.True(Vector3d.Zhat.Cross(corrected).Magnitude > 0);
            Assert.True(corrected.Y > 0);
            Vector3d tilted = new Vector3d(0.1, 0, -25);
            Assert.Same(tilted, tilted.CorrectWhenZAligned(tilted));
        }
    }
}
