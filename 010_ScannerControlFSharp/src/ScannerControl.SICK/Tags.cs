// The Tags constants of three F# unions (SKIPCondition, LMS2xxScanUnits, LMS2xxMonitoringMode), which SickLMS2xxControl reads.
namespace ScannerControl.SICK
{
    public sealed partial class SKIPCondition
    {
        public static class Tags
        {
            public const int ACKSTX = 0;
            public const int STX = 1;
        }
    }

    public sealed partial class LMS2xxScanUnits
    {
        public static class Tags
        {
            public const int Millimetres = 0;
            public const int Centimetres = 1;
        }
    }

    public sealed partial class LMS2xxMonitoringMode
    {
        public static class Tags
        {
            public const int Continuous = 0;
            public const int WhenRequested = 1;
        }
    }
}
