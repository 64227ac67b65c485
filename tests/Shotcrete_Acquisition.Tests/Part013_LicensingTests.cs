using System.Collections.Generic;
using System.IO;
using FlxDotNetClient;
using GarviTor.Licensing.Localisation;
using GarviTor.Licensing.Utilities;
using GarviTor.Spatial;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part013
{
    internal class TestAppLicenceInfo : ApplicationLicenceInfo
    {
        public List<WibuLicensing.Product> ProductSet { get; set; }
        public bool CreateHostID { get; set; }
        public override string LicenceFeatureName => "SMARTSCAN_LIVE_MAINT_FEATURE";
        public override string LicenceFeatureVersion => "";
        public override WibuLicensing.Product WibuProduct => WibuLicensing.Product.SMARTSCAN_LIVE;
        public override List<WibuLicensing.Product> WibuProductSetNeedJustOneValid => ProductSet;
        public override bool CanCreateHostID => CreateHostID;
    }

    internal class TestConsole : LicensedConsole
    {
        public TestConsole(ApplicationLicenceInfo info) : base(info) { }
        public bool Check(out string errorMessage) => CheckLicensing("", "", out errorMessage);
    }

    internal class TestProcessor : LicensedProcessor
    {
        public bool Ran { get; private set; }
        public TestProcessor(ApplicationLicenceInfo info) : base(info) { }

        protected override bool DoProcessing(ref List<PointCloudPoint> cloudPoints, out string errorMessage)
        {
            Ran = true;
            cloudPoints.Clear();
            errorMessage = "";
            return true;
        }
    }

    public class LicensingGateTests
    {
        [Fact]
        public void WibuHandler_RefusesEveryProductOfTheSet_WithTheReasonAndNoExpiryWarning()
        {
            var info = new TestAppLicenceInfo { ProductSet = new List<WibuLicensing.Product> { WibuLicensing.Product.SMARTSCAN_LIVE, WibuLicensing.Product.SMARTSCAN_LIVE_ALIGN } };
            var handler = new WibuFeatureLicenceHandler(info, "1/1/2025");

            Assert.False(handler.IsLicenceValid(out string error, out string nearlyExpired));
            Assert.Contains("SMARTSCAN_LIVE_ALIGN", error);
            Assert.Contains("6001550", error);
            Assert.Equal("", nearlyExpired);
        }

        [Fact]
        public void LicensedProcessor_DoesNotProcess_WhenRefused()
        {
            var processor = new TestProcessor(new TestAppLicenceInfo());
            var points = new List<PointCloudPoint> { new PointCloudPoint() };

            Assert.False(processor.DoProcessing("", "", ref points, out string error));
            Assert.False(processor.Ran);
            Assert.Single(points);
            Assert.Contains("SMARTSCAN_LIVE", error);
        }

        [Fact]
        public void LicensedConsole_CheckFails_WithTheReason()
        {
            var console = new TestConsole(new TestAppLicenceInfo());

            Assert.False(console.Check(out string error));
            Assert.Contains("SMARTSCAN_LIVE", error);
        }
    }

    public class FlexeraPathTests : System.IDisposable
    {
        private readonly string m_Folder = Directory.CreateTempSubdirectory("lic013").FullName;

        public void Dispose() => Directory.Delete(m_Folder, true);

        private FlexeraUtilities CreateLicensor(bool canCreateHostID)
        {
            var licensor = new FlexeraUtilities(new LicensingType(LicensingType.FNOServerTypes.Production, LicensingType.SecureAnchoringTypes.Reduced, canCreateHostID));
            licensor.SetFixedLicenceFolder(m_Folder);
            return licensor;
        }

        private static readonly LicensedFeature[] s_Features = { new LicensedFeature("SMARTSCAN_LIVE_MAINT_FEATURE", "SmartScan Live", "2025.3") };

        [Fact]
        public void FeatureCheck_CreatesHostID_ThenFindsNoLicensedFeature()
        {
            var handler = new FlexeraFeatureLicenceHandler(new TestAppLicenceInfo { CreateHostID = true });
            handler.SetFixedLicenceFolder(m_Folder);

            Assert.False(handler.IsLicenceValid(out string error, out string nearlyExpired));
            Assert.Equal(ErrorStrings.REQUESTED_FEATURE_NOT_LICENSED, error);
            Assert.Equal("", nearlyExpired);
            Assert.StartsWith("v2:", File.ReadAllText(Path.Combine(m_Folder, "FLXUUID", "HostID.txt")));
        }

        [Theory]
        [InlineData(null, false, "LICENCE_INFORMATION_COULD_NOT_BE_OBTAINED_FAILED_TO_INITIALISE_LICENSING")]
        [InlineData("not a host id", true, "COULD_NOT_READ_UNIQUE_LICENSING_ID_FROM_FILE")]
        [InlineData("v7:3f2504e0-4f89-11d3-9a0c-0305e82c3301", true, "UNIQUE_LICENSING_ID_VERSION_IS_INVALID")]
        public void FeatureCheck_WithoutUsableHostID_ReportsWhy(string hostIdFileContents, bool canCreateHostID, string expectedError)
        {
            if (hostIdFileContents != null)
            {
                Directory.CreateDirectory(Path.Combine(m_Folder, "FLXUUID"));
                File.WriteAllText(Path.Combine(m_Folder, "FLXUUID", "HostID.txt"), hostIdFileContents);
            }

            Assert.False(CreateLicensor(canCreateHostID).IsFeatureVersionLicensedV2("SMARTSCAN_LIVE_MAINT_FEATURE", "", "", out string error, out _));
            Assert.Equal(ErrorStrings.ResourceManager.GetString(expectedError), error);
        }

        [Fact]
        public void ActivationRequestFile_IsRefused_AndNotWritten()
        {
            string requestFile = Path.Combine(m_Folder, "request.bin");

            Assert.False(CreateLicensor(true).CreateActivationRequestFile("ACT-0001", "device", s_Features, requestFile, 2, out string error));
            Assert.Equal(ErrorStrings.COULD_NOT_CREATE_REQUEST_FILE, error);
            Assert.False(File.Exists(requestFile));
        }

        [Fact]
        public void ActivationResponse_IsRefused_WithoutWarning()
        {
            string responseFile = Path.Combine(m_Folder, "response.bin");
            File.WriteAllBytes(responseFile, new byte[] { 1, 2, 3 });

            Assert.False(CreateLicensor(true).UploadActivationResponseFile(responseFile, s_Features, out string error, out string warning));
            Assert.Equal("The capability response cannot be verified; this stand-in accepts none.", error);
            Assert.Equal("", warning);
        }

        [Theory]
        [InlineData(null, "FILE_COULD_NOT_BE_FOUND")]
        [InlineData(new byte[0], "SELECT_FILE_IS_EMPTY")]
        public void ActivationResponse_MissingOrEmptyFile_IsRejected(byte[] contents, string expectedError)
        {
            string responseFile = Path.Combine(m_Folder, "response.bin");
            if (contents != null)
                File.WriteAllBytes(responseFile, contents);

            Assert.False(CreateLicensor(true).UploadActivationResponseFile(responseFile, s_Features, out string error, out _));
            Assert.Equal(ErrorStrings.ResourceManager.GetString(expectedError), error);
        }
    }
}
