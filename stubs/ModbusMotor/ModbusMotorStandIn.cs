// Stand-in for the V2/V3 scanner motor (an integrated servo on Modbus/TCP), which these machines lack.
// A small Modbus/TCP server listening on 127.0.0.1: it answers the frames that 002_MotorControl's V2Or3
// code sends (function 0x03 read and 0x10 write of 32-bit registers, low word first, at address 2 x register),
// framing each request by the length in its MBAP header as a Modbus/TCP server does. It keeps the registers
// the code uses: Mode (2; 0 = passive, 2 = position), TargetPosition (3), EncoderPosition (16) and Status (25;
// bit 1 = auto-correction active, bit 2 and 4 = in position). In position mode the encoder position moves to
// the target at a fixed speed.
// Run: ModbusMotor [port]  (port 0 or none: a free port, printed on start).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ModbusMotor
{
    public sealed class ModbusMotorStandIn : IDisposable
    {
        public const double StepsPerRevolution = 4096000;

        private const int s_ModeRegister = 2;
        private const int s_TargetPositionRegister = 3;
        private const int s_EncoderPositionRegister = 16;
        private const int s_StatusRegister = 25;
        private const int s_PassiveMode = 0;
        private const int s_PositionMode = 2;
        private const int s_AutoCorrectionBit = 1 << 1;
        private const int s_InPositionBits = (1 << 2) | (1 << 4);

        private readonly TcpListener m_Listener;
        private readonly object m_Lock = new object();
        private readonly Dictionary<int, ushort> m_Words = new Dictionary<int, ushort>();
        private readonly List<TcpClient> m_Clients = new List<TcpClient>();

        // Steps per second: a quarter turn in 0.25 s.
        private double m_Speed = StepsPerRevolution;
        private double m_MoveStart;
        private double m_MoveTarget;
        private DateTime m_MoveStartTime;

        private ModbusMotorStandIn(TcpListener listener)
        {
            m_Listener = listener;
        }

        public int Port => ((IPEndPoint)m_Listener.LocalEndpoint).Port;

        /// <summary>The encoder position in motor steps (what the motor's shaft is at).</summary>
        public int EncoderPosition
        {
            get { lock (m_Lock) { UpdateRegisters(); return Register(s_EncoderPositionRegister); } }
        }

        /// <summary>The mode register: 0 passive (the brake holds the motor), 2 position mode.</summary>
        public int Mode
        {
            get { lock (m_Lock) { return Register(s_ModeRegister); } }
        }

        public static ModbusMotorStandIn Start(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var motor = new ModbusMotorStandIn(listener);
            new Thread(motor.Accept) { IsBackground = true }.Start();
            return motor;
        }

        public static void Main(string[] args)
        {
            using (var motor = Start(args.Length > 0 ? int.Parse(args[0]) : 0))
            {
                Console.WriteLine("Modbus motor stand-in listening on 127.0.0.1:" + motor.Port);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            m_Listener.Stop();
            lock (m_Clients)
            {
                m_Clients.ForEach(c => c.Close());
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = m_Listener.AcceptTcpClient();
                    lock (m_Clients) { m_Clients.Add(client); }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { } // stopped
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    var header = new byte[7];
                    while (true)
                    {
                        stream.ReadExactly(header);
                        int length = (header[4] << 8) | header[5];
                        if (length < 2) { return; } // not a Modbus/TCP frame: drop the connection
                        var pdu = new byte[length - 1];
                        stream.ReadExactly(pdu);

                        byte[] replyPdu = Answer(pdu);
                        var reply = new byte[7 + replyPdu.Length];
                        Array.Copy(header, reply, 4);
                        reply[4] = (byte)((replyPdu.Length + 1) >> 8);
                        reply[5] = (byte)(replyPdu.Length + 1);
                        reply[6] = header[6];
                        replyPdu.CopyTo(reply, 7);
                        stream.Write(reply, 0, reply.Length);
                    }
                }
                catch (IOException) { } // closed, also mid-frame (EndOfStreamException)
                catch (ObjectDisposedException) { }
            }
        }

        private byte[] Answer(byte[] pdu)
        {
            byte function = pdu[0];
            int address = pdu.Length >= 5 ? (pdu[1] << 8) | pdu[2] : 0;
            int count = pdu.Length >= 5 ? (pdu[3] << 8) | pdu[4] : 0;

            lock (m_Lock)
            {
                if (function == 0x03 && pdu.Length == 5 && count >= 1 && count <= 125)
                {
                    UpdateRegisters();
                    var reply = new byte[2 + 2 * count];
                    reply[0] = function;
                    reply[1] = (byte)(2 * count);
                    for (int i = 0; i < count; i++)
                    {
                        ushort word = m_Words.TryGetValue(address + i, out ushort w) ? w : (ushort)0;
                        reply[2 + 2 * i] = (byte)(word >> 8);
                        reply[3 + 2 * i] = (byte)word;
                    }
                    return reply;
                }
                if (function == 0x10 && pdu.Length >= 6 && pdu[5] == 2 * count && pdu.Length == 6 + 2 * count)
                {
                    UpdateRegisters();
                    for (int i = 0; i < count; i++)
                    {
                        m_Words[address + i] = (ushort)((pdu[6 + 2 * i] << 8) | pdu[7 + 2 * i]);
                    }
                    Written(address / 2);
                    return new byte[] { function, pdu[1], pdu[2], pdu[3], pdu[4] };
                }
            }
            return new byte[] { (byte)(function | 0x80), function == 0x03 || function == 0x10 ? (byte)3 : (byte)1 };
        }

        private int Register(int register)
        {
            int low = m_Words.TryGetValue(2 * register, out ushort l) ? l : 0;
            int high = m_Words.TryGetValue(2 * register + 1, out ushort h) ? h : 0;
            return low | (high << 16);
        }

        private void SetRegister(int register, int value)
        {
            m_Words[2 * register] = (ushort)value;
            m_Words[2 * register + 1] = (ushort)(value >> 16);
        }

        // A write of the mode or the target starts or stops the motion.
        private void Written(int register)
        {
            if (register == s_ModeRegister || register == s_TargetPositionRegister)
            {
                m_MoveStart = Position();
                m_MoveTarget = Register(s_ModeRegister) == s_PositionMode ? Register(s_TargetPositionRegister) : m_MoveStart;
                m_MoveStartTime = DateTime.UtcNow;
                UpdateRegisters();
            }
        }

        private void UpdateRegisters()
        {
            double position = Position();
            SetRegister(s_EncoderPositionRegister, (int)Math.Round(position));
            SetRegister(s_StatusRegister, position == m_MoveTarget ? s_InPositionBits : s_AutoCorrectionBit);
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
