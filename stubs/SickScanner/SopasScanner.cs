// Stand-in for a SICK LMS1xx/LMS5xx on Ethernet: SOPAS CoLa-A telegrams (STX text ETX) on 127.0.0.1.
// It keeps the user level, scan configuration, output range, scan-data configuration, measuring state, clock
// and window transparency, checks each setting against the device's limits, and computes LMDscandata from them
// (see Tunnel, or MotorScene on the SR50's motor): DIST1, and RSSI1 when the scan-data configuration asks for remission.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SickScannerStandIn
{
    public sealed class SopasScanner
    {
        readonly object gate = new object();
        readonly bool lms5xx;
        readonly TcpListener listener;
        readonly Dictionary<int, int[]> resolutionsByFrequency;
        readonly int minAngle, maxAngle;
        int accessLevel;
        int frequency, resolution, startAngle, stopAngle;
        int outputResolution, outputStart, outputStop;
        string scanDataConfig = "01 00 0 0 0 00 00 0 0 0 0 +1";
        bool measuring;
        int telegramCounter, scanCounter;
        TimeSpan clockOffset;

        public int Port { get; }

        /// <summary>Password of each user level, as set on the device.</summary>
        public Dictionary<string, string> Passwords { get; } = new Dictionary<string, string> { { "02", "B21ACE26" }, { "03", "F4724744" }, { "04", "81BE23AA" } };

        /// <summary>Transparency in percent of the six segments of the front window, as CMContLvlM reports it (100: clean).</summary>
        public int[] Window { get; set; } = { 100, 100, 100, 100, 100, 100 };

        /// <summary>The 3-D scene of the scanner on the SR50's motor; null for the fixed scan plane of Tunnel.</summary>
        public MotorScene Scene { get; set; }

        public SopasScanner(bool lms5xx, int port)
        {
            this.lms5xx = lms5xx;
            if (lms5xx)
            {
                resolutionsByFrequency = new Dictionary<int, int[]>
                {
                    { 2500, new[] { 1667, 2500, 3333, 5000, 6667, 10000 } }, { 3500, new[] { 2500, 5000 } },
                    { 5000, new[] { 3333, 5000, 6667, 10000 } }, { 7500, new[] { 5000, 10000 } }, { 10000, new[] { 6667, 10000 } },
                };
                minAngle = -50000; maxAngle = 1850000;
                frequency = 2500; resolution = 2500;
            }
            else
            {
                resolutionsByFrequency = new Dictionary<int, int[]> { { 2500, new[] { 2500, 5000 } }, { 5000, new[] { 5000 } } };
                minAngle = -450000; maxAngle = 2250000;
                frequency = 5000; resolution = 5000;
            }
            startAngle = outputStart = minAngle;
            stopAngle = outputStop = maxAngle;
            outputResolution = resolution;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        void AcceptLoop()
        {
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var telegram = new StringBuilder();
                bool inFrame = false;
                int b;
                while ((b = SafeReadByte(stream)) != -1)
                {
                    if (b == 2) { inFrame = true; telegram.Clear(); }
                    else if (b == 3 && inFrame)
                    {
                        inFrame = false;
                        string answer;
                        // a number that does not parse is invalid data, as the device answers it
                        try { lock (gate) { answer = Answer(telegram.ToString()); } }
                        catch (FormatException) { answer = "sFA 5"; }
                        var bytes = Encoding.ASCII.GetBytes("\u0002" + answer + "\u0003");
                        stream.Write(bytes, 0, bytes.Length);
                    }
                    else if (inFrame) telegram.Append((char)b);
                }
            }
        }

        static int SafeReadByte(Stream stream)
        {
            try { return stream.ReadByte(); }
            catch (IOException) { return -1; }
        }

        static string Hex(int value) => ((uint)value).ToString("X", CultureInfo.InvariantCulture);

        static int Dec(string token) => int.Parse(token, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);

        string Answer(string telegram)
        {
            var t = telegram.Split(' ');
            string kind = t[0], name = t.Length > 1 ? t[1] : "";
            switch (kind + " " + name)
            {
                case "sMN SetAccessMode":
                    bool ok = t.Length == 4 && Passwords.TryGetValue(t[2], out var password) && password == t[3];
                    if (ok) accessLevel = int.Parse(t[2], CultureInfo.InvariantCulture);
                    return "sAN SetAccessMode " + (ok ? "1" : "0");
                case "sRN STlms":
                    var clock = DateTime.Now + clockOffset;
                    string time = clock.ToString("HH:mm:ss", CultureInfo.InvariantCulture), date = clock.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
                    return "sRA STlms " + (measuring ? 7 : 6) + " 0 " + Hex(time.Length) + " " + time + " " + Hex(date.Length) + " " + date + " 0 0 0";
                case "sMN LSPsetdatetime":
                    if (accessLevel < 3) return "sFA 1";
                    if (t.Length != 9) return "sFA 5";
                    // year, month, day, hour, minute, second, microseconds
                    bool valid = DateTime.TryParseExact(string.Join(" ", t.Skip(2).Take(6).Select(v => Dec(v).ToString("00", CultureInfo.InvariantCulture))),
                        "yyyy MM dd HH mm ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var set) && Dec(t[8]) < 1000000;
                    if (valid) clockOffset = set.AddTicks(Dec(t[8]) * 10L) - DateTime.Now;
                    return "sAN LSPsetdatetime " + (valid ? "1" : "0");
                case "sWN DO6Fnc":
                case "sWN FREchoFilter":
                    if (accessLevel < 3) return "sFA A";
                    if (t.Length != 3) return "sFA 5";
                    return "sWA " + name;
                case "sMN mEEwriteall":
                    if (accessLevel < 3) return "sFA 1";
                    return "sAN mEEwriteall 1";
                case "sRN CMContLvlM":
                    return "sRA CMContLvlM " + string.Join(" ", Window.Select(Hex));
                case "sMN Run":
                    accessLevel = 0;
                    return "sAN Run 1";
                case "sMN mLMPsetscancfg":
                    if (accessLevel < 3) return "sFA 1";
                    if (t.Length != 7) return "sFA 5";
                    int status = SetScanConfig(Dec(t[2]), Dec(t[3]), Dec(t[4]), Dec(t[5]), Dec(t[6]));
                    return "sAN mLMPsetscancfg " + status + " " + ScanConfig();
                case "sRN LMPscancfg":
                    return "sRA LMPscancfg " + ScanConfig();
                case "sWN LMDscandatacfg":
                    if (accessLevel < 3) return "sFA A";
                    if (t.Length != 14) return "sFA 5";
                    scanDataConfig = string.Join(" ", t.Skip(2));
                    return "sWA LMDscandatacfg";
                case "sRN LMDscandatacfg":
                    return "sRA LMDscandatacfg " + scanDataConfig;
                case "sWN LMPoutputRange":
                    if (accessLevel < 3) return "sFA A";
                    if (t.Length != 6 || t[2] != "1") return "sFA 5";
                    int res = Dec(t[3]), start = Dec(t[4]), stop = Dec(t[5]);
                    if (res != resolution || start < startAngle || stop > stopAngle || start >= stop) return "sFA 5";
                    outputResolution = res; outputStart = start; outputStop = stop;
                    return "sWA LMPoutputRange";
                case "sRN LMPoutputRange":
                    return "sRA LMPoutputRange 1 " + Hex(outputResolution) + " " + Hex(outputStart) + " " + Hex(outputStop);
                case "sMN LMCstartmeas":
                    if (accessLevel < 3) return "sFA 1";
                    measuring = true;
                    return "sAN LMCstartmeas 0";
                case "sMN LMCstopmeas":
                    if (accessLevel < 3) return "sFA 1";
                    measuring = false;
                    return "sAN LMCstopmeas 0";
                case "sRN LMDscandata":
                    return measuring ? ScanData() : "sFA 4";
                default:
                    return "sFA C";
            }
        }

        /// <summary>Status as the scanner answers mLMPsetscancfg: 0 ok, 1 frequency, 2 resolution, 3 resolution and area, 4 area, 5 other.</summary>
        int SetScanConfig(int freq, int sectors, int res, int start, int stop)
        {
            if (sectors != 1) return 5;
            if (!resolutionsByFrequency.TryGetValue(freq, out var resolutions)) return 1;
            bool resOk = resolutions.Contains(res);
            bool areaOk = start >= minAngle && stop <= maxAngle && start < stop;
            if (!resOk) return areaOk ? 2 : 3;
            if (!areaOk) return 4;
            frequency = freq; resolution = res; startAngle = start; stopAngle = stop;
            outputResolution = res; outputStart = start; outputStop = stop;
            return 0;
        }

        string ScanConfig() => Hex(frequency) + " 1 " + Hex(resolution) + " " + Hex(startAngle) + " " + Hex(stopAngle);

        /// <summary>One scan over the output range: DIST1 in millimetres to the tunnel wall, and RSSI1 (8 or 16 bits)
        /// when the scan-data configuration asks for remission.</summary>
        string ScanData()
        {
            telegramCounter++;
            scanCounter++;
            var cfg = scanDataConfig.Split(' ');
            bool remission = cfg[2] == "1", sixteenBits = cfg[3] == "1";
            var measure = Scene?.AtMotorAngle() ?? (degrees => (Tunnel.Range(degrees), Tunnel.Remission(degrees)));
            string dist = Channel("DIST1", degrees => measure(degrees).Range * 1000);
            string rssi = Channel("RSSI1", degrees => measure(degrees).Remission * (sixteenBits ? 65535 : 255));
            // LMS5xx: version tokens "0 1", as 008's LMS500 code checks them
            var sb = new StringBuilder(lms5xx ? "sRA LMDscandata 0 1 10A3B2C" : "sRA LMDscandata 1 1 1234567").Append(" 0 0 ");
            sb.Append(Hex(telegramCounter)).Append(' ').Append(Hex(scanCounter)).Append(" 0 0 0 0 0 0 0 ");
            sb.Append(Hex(frequency)).Append(' ').Append(Hex(frequency * 360 * 100 / resolution / 100)).Append(" 0 ");
            // 16-bit channels, then 8-bit channels, then no position, name, comment, time or event block
            sb.Append(!remission ? "1 " + dist + " 0" : sixteenBits ? "2 " + dist + " " + rssi + " 0" : "1 " + dist + " 1 " + rssi);
            sb.Append(" 0 0 0 0 0");
            return sb.ToString();
        }

        /// <summary>A data channel over the output range: name, scale 1, offset 0, start angle, step, count, values.</summary>
        string Channel(string name, Func<double, double> value)
        {
            int count = (outputStop - outputStart) / outputResolution + 1;
            var values = Enumerable.Range(0, count).Select(i => Hex((int)Math.Round(value((outputStart + (double)i * outputResolution) / 10000))));
            return name + " 3F800000 00000000 " + Hex(outputStart) + " " + Hex(outputResolution) + " " + Hex(count) + " " + string.Join(" ", values);
        }
    }
}
