// Stand-in for a SICK laser scanner, a device these machines lack. Not the vendor's firmware: a plain
// program that answers the telegrams SmartScan Live's scanner code (010 ScannerControl.SICK, 008's SickLMS500)
// sends, from its own state, with scans computed from its configuration (ranges to a round tunnel wall).
//   SickScanner sopas lms1xx|lms5xx [port] [level=password ...] [window=p1,...,p6] [motor=port [discs=x,y,z;...]]
//                      SOPAS CoLa-A over TCP on 127.0.0.1 (port 0 or none: a free one); a level=password pair
//                      stands for a password changed on the device (default: SICK's for levels 02, 03, 04);
//                      window= gives the six window segments' transparency in percent (default 100 each);
//                      motor= puts it on the SR50's motor (the ModbusMotor stand-in on that port of 127.0.0.1):
//                      each scan is taken in 3-D at the motor's angle, with reflective discs centred at discs=
//                      (metres, the motor's frame; see MotorScene)
//   SickScanner lms2xx                       LMS2xx binary protocol on a new pseudo-terminal
// The first line written is "PORT <n>" or "PTY <path>"; the program ends when its standard input closes.
using System;
using System.Linq;
using System.Threading;

namespace SickScannerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length >= 2 && args[0] == "sopas")
            {
                var server = new SopasScanner(args[1] == "lms5xx", args.Length > 2 ? int.Parse(args[2]) : 0);
                foreach (var pair in args.Skip(3).Select(a => a.Split('=')))
                {
                    if (pair[0] == "window") server.Window = pair[1].Split(',').Select(int.Parse).ToArray();
                    else if (pair[0] == "motor") server.Scene = new MotorScene(int.Parse(pair[1]));
                    else if (pair[0] == "discs") server.Scene.Discs.AddRange(pair[1].Split(';').Select(d => d.Split(',').Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray()));
                    else server.Passwords[pair[0]] = pair[1];
                }
                Console.WriteLine("PORT " + server.Port);
            }
            else if (args.Length >= 1 && args[0] == "lms2xx")
            {
                var device = new Lms2xxScanner();
                Console.WriteLine("PTY " + device.SlavePath);
            }
            else
            {
                Console.Error.WriteLine("usage: SickScanner sopas lms1xx|lms5xx [port] [level=password ...] [window=p1,...,p6] [motor=port [discs=x,y,z;...]] | SickScanner lms2xx");
                return 2;
            }
            Console.Out.Flush();
            while (Console.In.ReadLine() != null)
            {
            }
            return 0;
        }
    }

    /// <summary>The scanned surface: a round tunnel of radius 5 m, the scanner 1.5 m below its axis.</summary>
    public static class Tunnel
    {
        public const double Radius = 5.0;
        public const double ScannerBelowAxis = 1.5;

        /// <summary>Range in metres along a ray at the given angle (degrees, 90 = straight up).</summary>
        public static double Range(double degrees)
        {
            double a = degrees * Math.PI / 180;
            double d = ScannerBelowAxis;
            return d * Math.Sin(a) + Math.Sqrt(Radius * Radius - d * d * Math.Cos(a) * Math.Cos(a));
        }

        /// <summary>Share of full scale sent back along that ray: the cosine of its angle of incidence on the wall.</summary>
        public static double Remission(double degrees)
        {
            return (Range(degrees) - ScannerBelowAxis * Math.Sin(degrees * Math.PI / 180)) / Radius;
        }
    }
}
