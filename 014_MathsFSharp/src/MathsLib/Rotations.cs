using System;

namespace MathsLib
{
    public static class RotationRealMatrix
    {
        /// The 3x3 matrix that turns vectors by angle about axis, clockwise as seen looking from the axis' tip towards
        /// the origin: the transpose of the right-hand (Rodrigues) matrix. The 3-D camera rotates its forward direction
        /// by this matrix with the yaw and pitch that Vector2d.AngleBetween measures, which turn the other way.
        public static RealMatrix ArbitraryAxisRotationMatrix(Angle angle, Vector3d axis)
        {
            Vector3d k = axis.Normalised;
            double c = Angle.Cos(angle);
            double s = Angle.Sin(angle);
            double t = 1d - c;
            return RealMatrix.FromRowVectors(new[]
            {
                new[] { t * k.X * k.X + c, t * k.X * k.Y + s * k.Z, t * k.X * k.Z - s * k.Y },
                new[] { t * k.X * k.Y - s * k.Z, t * k.Y * k.Y + c, t * k.Y * k.Z + s * k.X },
                new[] { t * k.X * k.Z + s * k.Y, t * k.Y * k.Z - s * k.X, t * k.Z * k.Z + c },
            });
        }
    }

    /// <summary>A rotation as a unit quaternion w + xi + yj + zk; q and -q are the same rotation.</summary>
    [Serializable]
    public sealed class Quaternion
    {
        private readonly double w;
        private readonly double x;
        private readonly double y;
        private readonly double z;

        public Quaternion(double w, double x, double y, double z)
        {
            this.w = w;
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public double W
        {
            get { return w; }
        }

        public double X
        {
            get { return x; }
        }

        public double Y
        {
            get { return y; }
        }

        public double Z
        {
            get { return z; }
        }

        /// The rotation of the top-left 3x3 block of matrix (a rotation matrix, or a 4x4 rigid transform),
        /// turning vectors as matrix * v does; normalised, with w >= 0.
        public static Quaternion FromRotationMatrix(RealMatrix matrix)
        {
            double m00 = matrix[0, 0], m01 = matrix[0, 1], m02 = matrix[0, 2];
            double m10 = matrix[1, 0], m11 = matrix[1, 1], m12 = matrix[1, 2];
            double m20 = matrix[2, 0], m21 = matrix[2, 1], m22 = matrix[2, 2];
            double trace = m00 + m11 + m22;
            Quaternion q;
            // Shepperd: divide by the largest of 4w^2, 4x^2, 4y^2, 4z^2.
            if (trace >= m00 && trace >= m11 && trace >= m22)
            {
                double r = 2d * Math.Sqrt(1d + trace);
                q = new Quaternion(r / 4d, (m21 - m12) / r, (m02 - m20) / r, (m10 - m01) / r);
            }
            else if (m00 >= m11 && m00 >= m22)
            {
                double r = 2d * Math.Sqrt(1d + m00 - m11 - m22);
                q = new Quaternion((m21 - m12) / r, r / 4d, (m01 + m10) / r, (m02 + m20) / r);
            }
            else if (m11 >= m22)
            {
                double r = 2d * Math.Sqrt(1d - m00 + m11 - m22);
                q = new Quaternion((m02 - m20) / r, (m01 + m10) / r, r / 4d, (m12 + m21) / r);
            }
            else
            {
                double r = 2d * Math.Sqrt(1d - m00 - m11 + m22);
                q = new Quaternion((m10 - m01) / r, (m02 + m20) / r, (m12 + m21) / r, r / 4d);
            }
            double n = Math.Sqrt(q.w * q.w + q.x * q.x + q.y * q.y + q.z * q.z) * (q.w < 0d ? -1d : 1d);
            return new Quaternion(q.w / n, q.x / n, q.y / n, q.z / n);
        }

        /// The 3x3 rotation matrix R with R * v = Rotate(v).
        public RealMatrix ToRotationMatrix()
        {
            return RealMatrix.FromRowVectors(Elements());
        }

        /// v turned by this rotation (q v q*).
        public Vector3d Rotate(Vector3d v)
        {
            double[][] r = Elements();
            return new Vector3d(
                r[0][0] * v.X + r[0][1] * v.Y + r[0][2] * v.Z,
                r[1][0] * v.X + r[1][1] * v.Y + r[1][2] * v.Z,
                r[2][0] * v.X + r[2][1] * v.Y + r[2][2] * v.Z);
        }

        /// The rows of the rotation matrix, scaled by 2 / |q|^2 so that a quaternion not quite of unit length still gives a rotation.
        private double[][] Elements()
        {
            double s = 2d / (w * w + x * x + y * y + z * z);
            return new[]
            {
                new[] { 1d - s * (y * y + z * z), s * (x * y - w * z), s * (x * z + w * y) },
                new[] { s * (x * y + w * z), 1d - s * (x * x + z * z), s * (y * z - w * x) },
                new[] { s * (x * z - w * y), s * (y * z + w * x), 1d - s * (x * x + y * y) },
            };
        }

        public Quaternion Conjugate
        {
            get { return new Quaternion(w, -x, -y, -z); }
        }

        public Quaternion Inverse()
        {
            double n = w * w + x * x + y * y + z * z;
            return new Quaternion(w / n, -x / n, -y / n, -z / n);
        }

        /// The angle turned through, in [0, pi], whichever of q and -q this is.
        public Angle Angle()
        {
            return new Angle(2d * Math.Atan2(Math.Sqrt(x * x + y * y + z * z), Math.Abs(w)));
        }

        /// The Hamilton product: the rotation q, then p (as (p * q).Rotate(v) = p.Rotate(q.Rotate(v))).
        public static Quaternion operator *(Quaternion p, Quaternion q)
        {
            return new Quaternion(
                p.w * q.w - p.x * q.x - p.y * q.y - p.z * q.z,
                p.w * q.x + p.x * q.w + p.y * q.z - p.z * q.y,
                p.w * q.y - p.x * q.z + p.y * q.w + p.z * q.x,
                p.w * q.z + p.x * q.y - p.y * q.x + p.z * q.w);
        }

        /// p * q^-1: the rotation that takes q to p; its Angle() is the angle between the two rotations.
        public static Quaternion operator /(Quaternion p, Quaternion q)
        {
            return p * q.Inverse();
        }
    }
}
