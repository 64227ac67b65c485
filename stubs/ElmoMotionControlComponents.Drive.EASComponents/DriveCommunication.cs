// Stand-in for Elmo's EAS drive communication library (ElmoMotionControlComponents.Drive.EASComponents),
// which is not served and talks to an Elmo drive over UDP. It holds only the members that 002_MotorControl
// calls, and instead of a drive it keeps a simulated one per drive address and port: the commands the code
// sends (PU, SP, SR, UI[2]=, UI[1]=1, MO=0) act on a position, in 0.01°, that moves to its target at the speed.
using System;
using System.Collections.Generic;
using System.Net;

namespace ElmoMotionControlComponents.Drive.EASComponents
{
    // The code shows an error by its ToString().
    public interface IDriveErrorObject
    {
    }

    public interface IDriveCommunication
    {
        bool Connect(out IDriveErrorObject error);

        bool Disconnect();

        bool SendCommandAnalyzeError(string command, out string response, out IDriveErrorObject error, int timeout);
    }

    public sealed class UDPCommunicationInfo
    {
        internal UDPCommunicationInfo(IPAddress driveAddress, IPAddress hostAddress, ushort port)
        {
            DriveAddress = driveAddress;
            HostAddress = hostAddress;
            Port = port;
        }

        public IPAddress DriveAddress { get; }
        public IPAddress HostAddress { get; }
        public ushort Port { get; }
    }

    public static class DriveCommunicationFactory
    {
        public static UDPCommunicationInfo CreateUDPCommunicationInfo(IPAddress driveAddress, IPAddress hostAddress, ushort port)
        {
            if (driveAddress == null) { throw new ArgumentNullException(nameof(driveAddress)); }
            if (hostAddress == null) { throw new ArgumentNullException(nameof(hostAddress)); }
            return new UDPCommunicationInfo(driveAddress, hostAddress, port);
        }

        public static IDriveCommunication CreateCommunication(UDPCommunicationInfo info)
        {
            return new DriveCommunication(SimulatedDrive.Get(info.DriveAddress + ":" + info.Port));
        }
    }

    internal sealed class DriveError : IDriveErrorObject
    {
        private readonly string m_Message;

        public DriveError(string message) { m_Message = message; }

        public override string ToString() => m_Message;
    }

    internal sealed class DriveCommunication : IDriveCommunication
    {
        private readonly SimulatedDrive m_Drive;
        private bool m_IsConnected;

        public DriveCommunication(SimulatedDrive drive) { m_Drive = drive; }

        public bool Connect(out IDriveErrorObject error)
        {
            error = null;
            m_IsConnected = true;
            return true;
        }

        public bool Disconnect()
        {
            m_IsConnected = false;
            return true;
        }

        public bool SendCommandAnalyzeError(string command, out string response, out IDriveErrorObject error, int timeout)
        {
            response = "";
            error = null;
            if (!m_IsConnected)
            {
                error = new DriveError("Not connected.");
                return false;
            }
            if (!m_Drive.Execute(command, out response, out string errorMessage))
            {
                error = new DriveError(errorMessage);
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// The simulated drive at an address and port; it keeps its state between connections, as a drive does.
    /// </summary>
    internal sealed class SimulatedDrive
    {
        private const int s_TargetReachedBit = 1 << 18;
        private const int s_MotorOnBit = 1 << 4;

        private static readonly Dictionary<string, SimulatedDrive> s_Drives = new Dictionary<string, SimulatedDrive>();

        private readonly object m_Lock = new object();
        private readonly int[] m_UserIntegers = new int[25];
        private int m_Speed = 18000; // 0.01°/s
        private bool m_MotorOn;
        private double m_MoveStart;
        private double m_MoveTarget;
        private DateTime m_MoveStartTime;

        public static SimulatedDrive Get(string key)
        {
            lock (s_Drives)
            {
                if (!s_Drives.TryGetValue(key, out SimulatedDrive drive))
                {
                    drive = new SimulatedDrive();
                    s_Drives.Add(key, drive);
                }
                return drive;
            }
        }

        public bool Execute(string command, out string response, out string errorMessage)
        {
            response = "";
            errorMessage = "";
            lock (m_Lock)
            {
                string name = command.Split('=')[0].Trim();
                string argument = command.Contains("=") ? command.Substring(command.IndexOf('=') + 1).Trim() : null;
                switch (name)
                {
                case "PU":
                    response = ((int)Math.Round(Position())).ToString();
                    return true;
                case "SP":
                    if (argument == null) { response = m_Speed.ToString(); return true; }
                    return SetInteger(argument, out m_Speed, out errorMessage);
                case "SR":
                    int status = (m_MotorOn ? s_MotorOnBit : 0) | (Position() == m_MoveTarget ? s_TargetReachedBit : 0);
                    response = status.ToString();
                    return true;
                case "MO":
                    if (!SetInteger(argument, out int motorOn, out errorMessage)) { return false; }
                    m_MoveStart = m_MoveTarget = Position();
                    m_MotorOn = motorOn == 1;
                    return true;
                case "UI[1]":
                case "UI[2]":
                    int index = name[3] - '0';
                    if (argument == null) { response = m_UserIntegers[index].ToString(); return true; }
                    if (!SetInteger(argument, out m_UserIntegers[index], out errorMessage)) { return false; }
                    if (index == 1 && m_UserIntegers[1] == 1)
                    {
                        // the drive's program: UI[1]=1 switches the motor on and moves to the target in UI[2]
                        m_MotorOn = true;
                        m_MoveStart = Position();
                        m_MoveTarget = m_UserIntegers[2];
                        m_MoveStartTime = DateTime.UtcNow;
                        m_UserIntegers[1] = 0;
                    }
                    return true;
                default:
                    errorMessage = "Bad command: " + command;
                    return false;
                }
            }
        }

        private static bool SetInteger(string argument, out int value, out string errorMessage)
        {
            errorMessage = "";
            if (argument == null || !int.TryParse(argument, out value))
            {
                value = 0;
                errorMessage = "Bad argument.";
                return false;
            }
            return true;
        }

        private double Position()
        {
            double distance = m_MoveTarget - m_MoveStart;
            double travelled = m_Speed * (DateTime.UtcNow - m_MoveStartTime).TotalSeconds;
            if (travelled >= Math.Abs(distance)) { return m_MoveTarget; }
            return m_MoveStart + Math.Sign(distance) * travelled;
        }
    }
}
