/*
 * Builds request byte arrays for reading or writing numbered drive registers, and decodes a status
 * value into flags. Each public Read or Set method only picks a register address from the private
 * map and, for writes, a value. It passes them to CreateReadMessage or CreateWriteMessage. These,
 * and DecodeReadReply, throw NotSupportedException here, so the byte layout comes entirely from a
 * derived class such as ModbusMessages. The mode setters all write the Mode register with one of
 * the ModeValues.
 */
using System;

namespace MotorControl.V2Or3.Messaging
{
    internal class MessageBase
    {
        /// <summary>
        /// Addresses are passed unchanged to the message builders; ModbusMessages doubles each one
        /// to form its start offset.
        /// </summary>
        private class RegisterAddresses
        {
            public static byte Mode { get { return 2; } }
            public static byte TargetPosition { get { return 3; } }
            public static byte TargetSpeed { get { return 5; } }
            public static byte AccelDecel { get { return 6; } }
            public static byte CurrentPosition { get { return 10; } }
            public static byte EncoderPosition { get { return 16; } }
            public static byte Status { get { return 25; } }

            public static byte SerialModbusSetup { get { return 121; } }
        }

        /// <summary>
        /// Values that the four mode setters write to the Mode register.
        /// </summary>
        private class ModeValues
        {
            public static int Passive { get { return 0; } }
            public static int Velocity { get { return 1; } }
            public static int Position { get { return 2; } }
            public static int Gear { get { return 3; } }
        }

        /// <summary>
        /// Decodes a status value by testing bits 1 to 6; bit 0 and bits above 6 are not read.
        /// </summary>
        public class MotorStatus
        {
            public MotorStatus(int statusValueReturned)
            {
                // Example: a status of 20 (binary 10100) has only bits 2 and 4 set, so
                // InPhysicalPosition and InPosition are true and the other flags false.
                AutoCorrectionActive = GetStatusBitValue(statusValueReturned, 1);
                InPhysicalPosition = GetStatusBitValue(statusValueReturned, 2);
                AtVelocity = GetStatusBitValue(statusValueReturned, 3);
                InPosition = GetStatusBitValue(statusValueReturned, 4);
                Accelerating = GetStatusBitValue(statusValueReturned, 5);
                Decelerating = GetStatusBitValue(statusValueReturned, 6);
            }
            public bool AutoCorrectionActive { get; private set; }
            public bool InPhysicalPosition { get; private set; }
            public bool AtVelocity { get; private set; }
            public bool InPosition { get; private set; }
            public bool Accelerating { get; private set; }
            public bool Decelerating { get; private set; }

            /// <summary>
            /// Protected, so only a derived status class can produce this text. Each flag appears
            /// as Yes or No on its own line.
            /// </summary>
            protected string GetStatusAsString()
            {
                return "AutoCorrection Active: " + GetBoolAsYesNo(AutoCorrectionActive) + Environment.NewLine
                    + "In Physical Position: " + GetBoolAsYesNo(InPhysicalPosition) + Environment.NewLine
                    + "At Velocity: " + GetBoolAsYesNo(AtVelocity) + Environment.NewLine
                    + "In Position: " + GetBoolAsYesNo(InPosition) + Environment.NewLine
                    + "Accelerating: " + GetBoolAsYesNo(Accelerating) + Environment.NewLine
                    + "Decelerating: " + GetBoolAsYesNo(Decelerating);
            }


            private static bool GetStatusBitValue(int statusValue, int bitIndex)
            {
                // For these small indexes Math.Pow gives an exact power of two, so requiring the
                // masked value to equal the mask is a single-bit test.
                var bitMask = (int)Math.Pow(2, bitIndex);
                return (statusValue & bitMask) == (bitMask);
            }

            private static string GetBoolAsYesNo(bool statusValue)
            {
                if (statusValue == false)
                    return "No";
                return "Yes";
            }
        }

        public byte[] ReadModeMessage()
        {
            return CreateReadMessage(RegisterAddresses.Mode);
        }

        public byte[] ReadPositionMessage()
        {
            return CreateReadMessage(RegisterAddresses.CurrentPosition);
        }

        public byte[] ReadTargetSpeedMessage()
        {
            return CreateReadMessage(RegisterAddresses.TargetSpeed);
        }

        public byte[] ReadAccelDecelMessage()
        {
            return CreateReadMessage(RegisterAddresses.AccelDecel);
        }

        public byte[] ReadEncoderPositionMessage()
        {
            return CreateReadMessage(RegisterAddresses.EncoderPosition);
        }

        public byte[] ReadStatusMessage()
        {
            return CreateReadMessage(RegisterAddresses.Status);
        }

        public byte[] SetPassiveModeMessage()
        {
            return CreateWriteMessage(RegisterAddresses.Mode, ModeValues.Passive);
        }

        public byte[] SetVelocityModeMessage()
        {
            return CreateWriteMessage(RegisterAddresses.Mode, ModeValues.Velocity);
        }

        public byte[] SetPositionModeMessage()
        {
            return CreateWriteMessage(RegisterAddresses.Mode, ModeValues.Position);
        }

        public byte[] SetGearModeMessage()
        {
            return CreateWriteMessage(RegisterAddresses.Mode, ModeValues.Gear);
        }

        /// <summary>
        /// Raw values pass through untouched, so any unit scaling must happen before the call.
        /// </summary>
        public byte[] SetTargetSpeedMessage(int targetSpeed)
        {
            return CreateWriteMessage(RegisterAddresses.TargetSpeed, targetSpeed);
        }

        public byte[] SetTargetPositionMessage(int targetPosition)
        {
            return CreateWriteMessage(RegisterAddresses.TargetPosition, targetPosition);
        }

        public byte[] SetAccelDecelMessage(int acceleration)
        {
            return CreateWriteMessage(RegisterAddresses.AccelDecel, acceleration);
        }

        /// <summary>
        /// Throws here, so a plain MessageBase cannot produce a message; a derived class supplies
        /// the framing.
        /// </summary>
        protected virtual byte[] CreateWriteMessage(byte registerAddress, int registerValue)
        {
            throw new NotSupportedException();
        }

        protected virtual byte[] CreateReadMessage(byte registerAddress)
        {
            throw new NotSupportedException();
        }

        public virtual int DecodeReadReply(byte[] reply)
        {
            throw new NotSupportedException();
        }
    }
}
