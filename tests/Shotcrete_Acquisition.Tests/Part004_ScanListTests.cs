using System.Net;
using DataModel.Events;
using DataModel.ScanLists;
using DataModel.Scans;
using MotorControl;
using Shotcrete;
using Shotcrete.ScanLists;
using Shotcrete.Scans;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part004
{
    public class ScanListTests
    {
        [Fact]
        public void TheScanListsFollowTheSelectionOfTheirScans()
        {
            // the project's lists, through the interfaces it holds them by
            IComparableScanList<IComparableScan> raw = new RawScanList<IComparableScan>();
            var added = new List<IComparableScan>();
            var references = new List<IComparableScan>();
            var comparisons = new List<IComparableScan>();
            raw.ScanAdded += (s, e) => added.Add(e.Scan);
            raw.ReferenceScanSelectionChanged += (s, e) => references.Add(e.Scan);
            raw.ComparisonScanSelectionChanged += (s, e) => comparisons.Add(e.Scan);

            var preSpray = new DataMetaData("Pre", "Pre.3dp", Guid.Empty);
            var scans = new[] { new RawScan(preSpray), new RawScan(new DataMetaData("Post 1", "Post 1.3dp")), new RawScan(new DataMetaData("Crop", "Crop.3dp", preSpray.UniqueReference)) };
            foreach (var scan in scans)
            {
                raw.AddScan(scan);
            }

            Assert.Equal(scans, added);
            Assert.Equal(new[] { false, false, true }, raw.Scans.Select(s => s.IsCrop));
            Assert.Null(((RawScanList<IComparableScan>)raw).SelectedReference);

            scans[0].IsReference = true;
            scans[1].IsComparison = true;
            scans[2].IsComparison = true;
            Assert.Equal(new[] { scans[0] }, references);
            Assert.Equal(new[] { scans[1], scans[2] }, comparisons);
            Assert.Same(scans[0], ((RawScanList<IComparableScan>)raw).SelectedReference);
            Assert.Equal(2, raw.SelectedComparisons.Count);

            raw.ClearSelectedComparisons();
            Assert.Empty(raw.SelectedComparisons);

            // a removed scan is no longer followed
            var removed = new List<IComparableScan>();
            raw.ScanRemoved += (s, e) => removed.Add(e.Scan);
            raw.RemoveScan(scans[1]);
            ((ScanList<IComparableScan>)raw).RemoveScan("Crop.3dp");
            Assert.Equal(new[] { scans[1], scans[2] }, removed);
            scans[1].IsReference = true;
            Assert.Single(references);
            Assert.Same(scans[0], raw.GetByUniqueReference(preSpray.UniqueReference));

            ISelectableScanList<ISelectableScan> align = new AlignScanList<ISelectableScan>(new List<ISelectableScan> { new AlignScan(new DataMetaData("A", "A.3dp")), new AlignScan(new DataMetaData("B", "B.3dp")) });
            var selected = new List<ISelectableScan>();
            align.ScanSelectionChanged += (s, e) => selected.Add(e.Scan);
            var alignList = (AlignScanList<ISelectableScan>)align;
            Assert.Null(alignList.SelectedScan);
            Assert.Empty(alignList.SelectedScans);
            align.Scans.Last().IsSelected = true;
            Assert.Equal(align.Scans.Last(), selected.Single());
            Assert.Same(align.Scans.Last(), alignList.SelectedScan);
            align.Dispose();
            align.Scans.First().IsSelected = true;
            Assert.Single(selected);
        }

        [Fact]
        public void TheMotorNamesOf004sSettingsAreMotorsThe002CodeKnows()
        {
            // ShotcreteAcquisitonSettings' defaults: an R2000i motor, the scanner upright; SR50 captures and settings screens use these mountings
            Assert.True(Motor.TryGetDefaultEndpoint(MotorTypes.R2000i, out IPEndPoint endpoint));
            Assert.Equal(Motor.GetDefaultEndpoint(MotorTypes.Version2OrHigher), endpoint);
            Assert.IsType<MotorBuilder<MotorControl.V2Or3.Motor.Builder, MotorControl.V2Or3.Motor>>(Motor.CreateBuilder(MotorTypes.R2000i));

            Assert.True(AbsolutePositionMotor.CalculateGUIVerticalAngleLimits(ScannerOrientations.NormalUp, ScannerMotorMountings.RampBed, out double minimum, out double maximum));
            Assert.True(AbsolutePositionMotor.CalculateGUIVerticalAngleLimits(ScannerOrientations.ZeroDegreesFloorMount, ScannerMotorMountings.Standard, out double floorMinimum, out double floorMaximum));
            Assert.Equal((floorMinimum, floorMaximum), (minimum, maximum));
            Assert.False(AbsolutePositionMotor.CalculateGUIVerticalAngleLimits(ScannerOrientations.NotSet, ScannerMotorMountings.Normal, out _, out _));
            Assert.Throws<MotorException>(() => Motor.CreateBuilder(MotorTypes.None));
        }
    }
}
