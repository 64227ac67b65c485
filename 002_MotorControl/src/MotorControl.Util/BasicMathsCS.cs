namespace MotorControl.Util
{
    /// <summary>
    /// Basic integer maths for the motor positions.
    /// </summary>
    internal static class BasicMathsCS
    {
        /// <summary>
        /// The modulo of a value, always in the range 0 to modulus - 1 (the % operator keeps the sign of the value).
        /// </summary>
        public static int TrueModulo(int value, int modulus)
        {
            int remainder = value % modulus;
            return remainder < 0 ? remainder + modulus : remainder;
        }
    }
}
