// Stand-in for Maxon's EposCmd.Net (the .NET EPOS Command Library), which is not served and drives an
// EPOS2 controller over USB. It holds only the members that 002_MotorControl calls, and instead of a
// controller it keeps a simulated drive (state machine, operation mode, object dictionary, a position that
// moves to its target at the profile or homing speed, a home switch).
using System;
using System.Collections.Generic;
using System.Threading;

namespace EposCmd.Net
{
    public enum EStates
    {
        StDisabled,
        StEnabled,
        StQuickStop,
        StFault
    }

    public enum EOperationMode
    {
        PROFILE_POSITION,
        HOMING
    }

    public enum EMotorType
    {
        EcSinusCommutation = 10
    }

    public enum ESensorType
    {
        StIncEncoder3Channel = 1
    }

    public enum EHomingMethod
    {
        HmHomeSwitchPositiveSpeed = 23
    }

    public class DeviceException : Exception
    {
        public DeviceException(string message, uint errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }

        public uint ErrorCode { get; }
    }

    public class DeviceManager : IDisposable
    {
        private readonly string m_PortName;

        public DeviceManager(string deviceName, string protocolStackName, string interfaceName, string portName)
        {
            m_PortName = portName;
        }

        public uint Baudrate { get; set; }

        public uint Timeout { get; set; }

        public Device CreateDevice(ushort nodeId)
        {
            return new Device(SimulatedDrive.Get(m_PortName, nodeId));
        }

        public void Dispose()
        {
        }
    }

    public class Device
    {
        internal Device(SimulatedDrive drive)
        {
            Operation = new Operation(drive);
            Configuration = new Configuration(drive);
        }

        public Operation Operation { get; }

        public Configuration Configuration { get; }
    }

    public class Operation
    {
        internal Operation(SimulatedDrive drive)
        {
            StateMachine = new StateMachine(drive);
            OperationMode = new OperationMode(drive);
            MotionInfo = new MotionInfo(drive);
            HomingMode = new HomingMode(drive);
            ProfilePositionMode = new ProfilePositionMode(drive);
        }

        public StateMachine StateMachine { get; }
        public OperationMode OperationMode { get; }
        public MotionInfo MotionInfo { get; }
        public HomingMode HomingMode { get; }
        public ProfilePositionMode ProfilePositionMode { get; }
    }

    public class StateMachine
    {
        private readonly SimulatedDrive m_Drive;

        internal StateMachine(SimulatedDrive drive) { m_Drive = drive; }

        public void ResetDevice() => m_Drive.SetState(EStates.StDisabled);

        public void ClearFault()
        {
            if (m_Drive.State == EStates.StFault) { m_Drive.SetState(EStates.StDisabled); }
        }

        public bool GetFaultState() => m_Drive.State == EStates.StFault;

        public EStates GetState() => m_Drive.State;

        public void SetEnableState() => m_Drive.SetState(EStates.StEnabled);

        public void SetDisableState() => m_Drive.SetState(EStates.StDisabled);

        public void SetQuickStopState() => m_Drive.SetState(EStates.StQuickStop);
    }

    public class OperationMode
    {
        private readonly SimulatedDrive m_Drive;

        internal OperationMode(SimulatedDrive drive) { m_Drive = drive; }

        public EOperationMode GetOperationMode() => m_Drive.Mode;

        public void SetOperationMode(EOperationMode mode) => m_Drive.Mode = mode;
    }

    public class MotionInfo
    {
        private readonly SimulatedDrive m_Drive;

        internal MotionInfo(SimulatedDrive drive) { m_Drive = drive; }

        public int GetPositionIs() => m_Drive.PositionIs;

        public void WaitForTargetReached(uint timeout) => m_Drive.WaitForMotionEnd(timeout);
    }

    public class HomingMode
    {
        private readonly SimulatedDrive m_Drive;

        internal HomingMode(SimulatedDrive drive) { m_Drive = drive; }

        public void DefinePosition(int homePosition) => m_Drive.DefinePosition(homePosition);

        public void FindHome(EHomingMethod method) => m_Drive.FindHome();

        public void WaitForHomingAttained(uint timeout) => m_Drive.WaitForMotionEnd(timeout);
    }

    public class ProfilePositionMode
    {
        private readonly SimulatedDrive m_Drive;

        internal ProfilePositionMode(SimulatedDrive drive) { m_Drive = drive; }

        public void MoveToPosition(int targetPosition, bool absolute, bool immediately) => m_Drive.MoveToPosition(targetPosition, absolute);
    }

    public class Configuration
    {
        private readonly SimulatedDrive m_Drive;

        internal Configuration(SimulatedDrive drive)
        {
            m_Drive = drive;
            Advanced = new AdvancedConfiguration(drive);
        }

        public AdvancedConfiguration Advanced { get; }

        public void GetObject(ushort index, byte subIndex, byte[] data, uint numberOfBytesToRead, ref uint numberOfBytesRead)
        {
            byte[] value = m_Drive.GetObject(index, subIndex);
            numberOfBytesRead = Math.Min(numberOfBytesToRead, (uint)value.Length);
            Array.Copy(value, data, numberOfBytesRead);
        }

        public void SetObject(ushort index, byte subIndex, byte[] data, uint numberOfBytesToWrite, ref uint numberOfBytesWritten)
        {
            var value = new byte[numberOfBytesToWrite];
            Array.Copy(data, value, numberOfBytesToWrite);
            m_Drive.SetObject(index, subIndex, value);
            numberOfBytesWritten = numberOfBytesToWrite;
        }

        public void Store()
        {
        }
    }

    public class AdvancedConfiguration
    {
        internal AdvancedConfiguration(SimulatedDrive drive)
        {
            Motor = new MotorConfiguration(drive);
            Sensor = new SensorConfiguration(drive);
        }

        public MotorConfiguration Motor { get; }
        public SensorConfiguration Sensor { get; }
    }

    public class MotorConfiguration
    {
        private readonly SimulatedDrive m_Drive;

        internal MotorConfiguration(SimulatedDrive drive) { m_Drive = drive; }

        public void GetMotorType(ref EMotorType motorType) => motorType = m_Drive.MotorType;

        public void GetEcMotorParameter(ref ushort nominalCurrent, ref ushort maxOutputCurrent, ref ushort thermalTimeConstant, ref byte numberOfPolePairs)
        {
            nominalCurrent = m_Drive.NominalCurrent;
            maxOutputCurrent = (ushort)(2 * m_Drive.NominalCurrent);
            thermalTimeConstant = 40;
            numberOfPolePairs = m_Drive.PolePairs;
        }
    }

    public class SensorConfiguration
    {
        private readonly SimulatedDrive m_Drive;

        internal SensorConfiguration(SimulatedDrive drive) { m_Drive = drive; }

        public void GetSensorType(ref ESensorType sensorType) => sensorType = m_Drive.SensorType;

        public void GetIncEncoderParameter(ref uint encoderResolution, ref int invertedPolarity)
        {
            encoderResolution = m_Drive.EncoderResolution;
            invertedPolarity = 0;
        }
    }

    /// <summary>
    /// The simulated EPOS2 at a port and node: it keeps its state between connections, as a controller does.
    /// Positions are in quadcounts (4 per encoder line); speeds in the objects are in rpm of the motor.
    /// </summary>
    internal sealed class SimulatedDrive
    {
        private const uint s_TimeoutErrorCode = 0x1000000B;
        private const uint s_WrongStateErrorCode = 0x10000001;
        private const uint s_ObjectErrorCode = 0x06020000;

        private static readonly Dictionary<string, SimulatedDrive> s_Drives = new Dictionary<string, SimulatedDrive>();

        private readonly object m_Lock = new object();
        private readonly Dictionary<int, byte[]> m_Objects = new Dictionary<int, byte[]>();

        // Position of the shaft (quadcounts from where the drive was powered up); the position counter reads it less m_Offset.
        private long m_MoveStart;
        private long m_MoveTarget;
        private double m_MoveSpeed;
        private DateTime m_MoveStartTime;
        private long m_Offset;
        private bool m_IsHoming;

        public static SimulatedDrive Get(string portName, ushort nodeId)
        {
            lock (s_Drives)
            {
                string key = portName + "/" + nodeId;
                if (!s_Drives.TryGetValue(key, out SimulatedDrive drive))
                {
                    drive = new SimulatedDrive();
                    s_Drives.Add(key, drive);
                }
                return drive;
            }
        }

        private SimulatedDrive()
        {
            SetObject(0x6099, 0x01, BitConverter.GetBytes(3000u));  // homing speed (switch search)
            SetObject(0x6081, 0x00, BitConverter.GetBytes(6000u));  // profile velocity
            SetObject(0x6067, 0x00, BitConverter.GetBytes(20u));    // position window
            SetObject(0x607d, 0x01, BitConverter.GetBytes(int.MinValue)); // software position limits
            SetObject(0x607d, 0x02, BitConverter.GetBytes(int.MaxValue));
        }

        public EMotorType MotorType => EMotorType.EcSinusCommutation;
        public ESensorType SensorType => ESensorType.StIncEncoder3Channel;
        public uint EncoderResolution => 500;
        public ushort NominalCurrent => 3000;
        public byte PolePairs => 1;

        /// <summary>The shaft position at which the home switch closes.</summary>
        public long HomeSwitchPosition => 1500;

        public EStates State { get; private set; } = EStates.StDisabled;

        public EOperationMode Mode { get; set; } = EOperationMode.PROFILE_POSITION;

        public int PositionIs
        {
            get { lock (m_Lock) { return (int)(ShaftPosition() - m_Offset); } }
        }

        public void SetState(EStates state)
        {
            lock (m_Lock)
            {
                if (state != EStates.StEnabled) { Halt(); }
                State = state;
            }
        }

        public byte[] GetObject(ushort index, byte subIndex)
        {
            lock (m_Lock)
            {
                if (!m_Objects.TryGetValue((index << 8) | subIndex, out byte[] value))
                {
                    throw new DeviceException("Object does not exist in the object dictionary.", s_ObjectErrorCode);
                }
                return (byte[])value.Clone();
            }
        }

        public void SetObject(ushort index, byte subIndex, byte[] value)
        {
            lock (m_Lock) { m_Objects[(index << 8) | subIndex] = value; }
        }

        public void DefinePosition(int position)
        {
            lock (m_Lock)
            {
                CheckEnabledIn(EOperationMode.HOMING);
                m_Offset = ShaftPosition() - position;
            }
        }

        public void FindHome()
        {
            lock (m_Lock)
            {
                CheckEnabledIn(EOperationMode.HOMING);
                StartMove(HomeSwitchPosition, ObjectAsUInt(0x6099, 0x01));
                m_IsHoming = true;
            }
        }

        public void MoveToPosition(int target, bool absolute)
        {
            lock (m_Lock)
            {
                CheckEnabledIn(EOperationMode.PROFILE_POSITION);
                long counterTarget = absolute ? target : (ShaftPosition() - m_Offset) + target;
                StartMove(counterTarget + m_Offset, ObjectAsUInt(0x6081, 0x00));
            }
        }

        public void WaitForMotionEnd(uint timeout)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeout);
            while (true)
            {
                lock (m_Lock)
                {
                    if (ShaftPosition() == m_MoveTarget)
                    {
                        if (m_IsHoming)
                        {
                            // the home switch is found: its position becomes the home position 0
                            m_Offset = m_MoveTarget;
                            m_IsHoming = false;
                        }
                        return;
                    }
                    if (State != EStates.StEnabled)
                    {
                        throw new DeviceException("The device is not enabled.", s_WrongStateErrorCode);
                    }
                }
                if (DateTime.UtcNow > end)
                {
                    throw new DeviceException("Timeout occurred during execution.", s_TimeoutErrorCode);
                }
                Thread.Sleep(5);
            }
        }

        private void CheckEnabledIn(EOperationMode mode)
        {
            if (State != EStates.StEnabled || Mode != mode)
            {
                throw new DeviceException("The device is not enabled in " + mode + " mode.", s_WrongStateErrorCode);
            }
        }

        private uint ObjectAsUInt(ushort index, byte subIndex)
        {
            return BitConverter.ToUInt32(GetObject(index, subIndex), 0);
        }

        private void StartMove(long shaftTarget, uint speedRpm)
        {
            m_MoveStart = ShaftPosition();
            m_MoveTarget = shaftTarget;
            m_MoveSpeed = speedRpm * 4.0 * EncoderResolution / 60.0;
            m_MoveStartTime = DateTime.UtcNow;
        }

        private void Halt()
        {
            m_MoveStart = m_MoveTarget = ShaftPosition();
            m_IsHoming = false;
        }

        private long ShaftPosition()
        {
            long distance = m_MoveTarget - m_MoveStart;
            double travelled = m_MoveSpeed * (DateTime.UtcNow - m_MoveStartTime).TotalSeconds;
            if (travelled >= Math.Abs(distance)) { return m_MoveTarget; }
            return m_MoveStart + Math.Sign(distance) * (long)travelled;
        }
    }
}
