// Stand-in for a SICK LMS2xx on a serial line: the binary telegram protocol (STX, address, length, command,
// data, CRC-16) on a new pseudo-terminal whose slave path the scanner code opens as its serial port.
// It checks each telegram's CRC (NAK on a bad one), acknowledges, and answers operating-mode changes
// (installation password, monitoring continuous / on request, data rate) and requests for measured values,
// computed for its 180 degree, 0.5 degree, centimetre configuration (see Tunnel).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace SickScannerStandIn
{
    public sealed class Lms2xxScanner
    {
        const byte STX = 0x02, ACK = 0x06, NAK = 0x15;
        static readonly byte[] Password = Encoding.ASCII.GetBytes("SICK_LMS");

        readonly object gate = new object();
        readonly int master;
        readonly int slave;
        bool continuous;
        bool installationMode;

        public string SlavePath { get; }

        public Lms2xxScanner()
        {
            master = Native.posix_openpt(Native.O_RDWR | Native.O_NOCTTY);
            if (master < 0 || Native.grantpt(master) != 0 || Native.unlockpt(master) != 0) throw new IOException("no pseudo-terminal");
            var name = new byte[256];
            if (Native.ptsname_r(master, name, name.Length) != 0) throw new IOException("no pseudo-terminal name");
            SlavePath = Encoding.ASCII.GetString(name, 0, Array.IndexOf(name, (byte)0));
            // Hold the slave open in raw mode, so the line is there before and between the code's opens.
            slave = Native.open(SlavePath, Native.O_RDWR | Native.O_NOCTTY);
            var termios = new byte[256];
            Native.tcgetattr(slave, termios);
            Native.cfmakeraw(termios);
            Native.tcsetattr(slave, 0, termios);
            Crc(Telegram(0xB0, MeasuredValues())); // compiled before the first request, whose acknowledge is awaited 100 ms
            new Thread(ReadLoop) { IsBackground = true }.Start();
            new Thread(StreamLoop) { IsBackground = true }.Start();
        }

        byte ReadByte()
        {
            var b = new byte[1];
            while (Native.read(master, b, 1) != 1)
            {
                Thread.Sleep(10);
            }
            return b[0];
        }

        void Write(params byte[] bytes)
        {
            lock (gate)
            {
                int done = 0;
                while (done < bytes.Length)
                {
                    var rest = new byte[bytes.Length - done];
                    Array.Copy(bytes, done, rest, 0, rest.Length);
                    int n = (int)Native.write(master, rest, rest.Length);
                    if (n > 0) done += n; else Thread.Sleep(10);
                }
            }
        }

        void ReadLoop()
        {
            while (true)
            {
                if (ReadByte() != STX) continue;
                var header = new[] { STX, ReadByte(), ReadByte(), ReadByte() };
                int length = header[2] | (header[3] << 8);
                var body = new byte[length];
                for (int i = 0; i < length; i++) body[i] = ReadByte();
                int crc = ReadByte() | (ReadByte() << 8);
                var framed = new byte[4 + length];
                header.CopyTo(framed, 0);
                body.CopyTo(framed, 4);
                if (Crc(framed) != crc || length == 0)
                {
                    Write(NAK);
                    continue;
                }
                Write(ACK);
                Handle(body[0], body.AsSpan(1).ToArray());
            }
        }

        void Handle(byte command, byte[] data)
        {
            switch (command)
            {
                case 0x20 when data.Length > 0:
                    byte result = 0x00;
                    switch (data[0])
                    {
                        case 0x00:
                            bool passwordOk = data.AsSpan(1).SequenceEqual(Password);
                            if (passwordOk) installationMode = true; else result = 0x01;
                            break;
                        case 0x24: continuous = true; installationMode = false; break;
                        case 0x25: continuous = false; installationMode = false; break;
                        case 0x40: // 38400, 19200, 9600, 500000 baud: a pseudo-terminal has no line speed to switch
                        case 0x41:
                        case 0x42:
                        case 0x48:
                            break;
                        default: result = 0x02; break;
                    }
                    Write(Telegram(0xA0, new byte[] { result, Status() }));
                    break;
                case 0x30 when data.Length == 1 && data[0] == 0x01:
                    Write(Telegram(0xB0, MeasuredValues()));
                    break;
                default:
                    Write(Telegram(0x92, new byte[] { command, Status() }));
                    break;
            }
        }

        void StreamLoop()
        {
            while (true)
            {
                Thread.Sleep(200);
                if (continuous) Write(Telegram(0xB0, MeasuredValues()));
            }
        }

        byte Status() => (byte)(installationMode ? 0x10 : 0x00);

        /// <summary>361 values, 0 to 180 degrees every 0.5 degree, in centimetres (unit bit 14 clear).</summary>
        byte[] MeasuredValues()
        {
            const int count = 361;
            var data = new byte[2 + 2 * count + 1];
            data[0] = count & 0xFF;
            data[1] = count >> 8;
            for (int i = 0; i < count; i++)
            {
                int cm = (int)Math.Round(Tunnel.Range(i * 0.5) * 100);
                data[2 + 2 * i] = (byte)cm;
                data[3 + 2 * i] = (byte)(cm >> 8);
            }
            data[data.Length - 1] = Status();
            return data;
        }

        static byte[] Telegram(byte command, byte[] data)
        {
            int length = data.Length + 1;
            var t = new byte[4 + length + 2];
            t[0] = STX; t[1] = 0x80; t[2] = (byte)length; t[3] = (byte)(length >> 8); t[4] = command;
            data.CopyTo(t, 5);
            int crc = Crc(t.AsSpan(0, 4 + length).ToArray());
            t[4 + length] = (byte)crc;
            t[5 + length] = (byte)(crc >> 8);
            return t;
        }

        /// <summary>The LMS2xx CRC-16 (generator 0x8005) over STX to the last data byte.</summary>
        static int Crc(byte[] bytes)
        {
            int crc = 0, previous = 0, current = 0;
            foreach (var b in bytes)
            {
                previous = current;
                current = b;
                crc = (crc & 0x8000) != 0 ? ((crc & 0x7FFF) << 1) ^ 0x8005 : crc << 1;
                crc = (crc ^ (current | (previous << 8))) & 0xFFFF;
            }
            return crc;
        }

        static class Native
        {
            internal const int O_RDWR = 2, O_NOCTTY = 0x100;
            [DllImport("libc", SetLastError = true)] internal static extern int posix_openpt(int flags);
            [DllImport("libc", SetLastError = true)] internal static extern int grantpt(int fd);
            [DllImport("libc", SetLastError = true)] internal static extern int unlockpt(int fd);
            [DllImport("libc", SetLastError = true)] internal static extern int ptsname_r(int fd, byte[] buf, nint buflen);
            [DllImport("libc", SetLastError = true)] internal static extern int open(string path, int flags);
            [DllImport("libc", SetLastError = true)] internal static extern int tcgetattr(int fd, byte[] termios);
            [DllImport("libc")] internal static extern void cfmakeraw(byte[] termios);
            [DllImport("libc", SetLastError = true)] internal static extern int tcsetattr(int fd, int action, byte[] termios);
            [DllImport("libc", SetLastError = true)] internal static extern nint read(int fd, byte[] buf, nint count);
            [DllImport("libc", SetLastError = true)] internal static extern nint write(int fd, byte[] buf, nint count);
        }
    }
}
