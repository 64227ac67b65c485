using System;

namespace MathsLib
{
    public sealed partial class Vector2d
    {
        public Vector2d(double x, double y)
        {
            this.xCoord = x;
            this.yCoord = y;
        }
    }

    public sealed partial class Vector3d
    {
        public Vector3d(double x, double y, double z)
        {
            this.xCoord = x;
            this.yCoord = y;
            this.zCoord = z;
        }

        static Vector3d()
        {
            xhat = new Vector3d(1, 0, 0);
            yhat = new Vector3d(0, 1, 0);
            zhat = new Vector3d(0, 0, 1);
            zero = new Vector3d(0, 0, 0);
            initStage = 6;
        }

        public Vector3d Copy()
        {
            return new Vector3d(xCoord, yCoord, zCoord);
        }

        public bool IsZero()
        {
            return xCoord == 0d && yCoord == 0d && zCoord == 0d;
        }

        /// This vector moved 1e-6 along Y when direction is parallel to Z (no horizontal part), so that a camera
        /// looking along it keeps a horizontal right axis (Z cross direction is not zero); else this vector.
        public Vector3d CorrectWhenZAligned(Vector3d direction)
        {
            double horizontal = direction.xCoord * direction.xCoord + direction.yCoord * direction.yCoord;
            if (horizontal < 1e-18 * direction.SqMagnitude)
            {
                return new Vector3d(xCoord, yCoord + 1e-6, zCoord);
            }
            return this;
        }
    }

    public sealed partial class VectorNd
    {
        public VectorNd(double[] components)
        {
            this.components = components;
            this.lazySqMagnitude = new Lazy<double>(() =>
            {
                double sum = 0d;
                for (int i = 0; i < components.Length; i++)
                {
                    sum += components[i] * components[i];
                }
                return sum;
            });
        }
    }
}
