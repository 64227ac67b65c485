// STAND-IN for Revenera's FlexNet Embedded .NET client library (assembly FlxDotNetClient), which is proprietary and
// not served on NuGet. It holds only the members that 013_LicensingDll and 011_AnalyticsLicensingExtensions call.
// It ALWAYS REFUSES: its trusted storage never holds a feature, every acquisition fails, no capability request is
// built, no capability response is accepted and no licence server is contacted. It never reports
// ErrorCode.NoError for a licence, nor the codes the callers treat as success (EntitlementHasExpired,
// MaximumElapsedTimeRestrictionViolation, CapabilityProcessingFailed). There is no key, file or setting that changes this.
using System;
using System.Collections;
using System.Collections.Generic;

namespace FlxDotNetClient
{
    /// <summary>Result codes of the licensing library. The zero value means "no error".</summary>
    public enum ErrorCode
    {
        NoError = 0,
        EntitlementHasExpired,
        MaximumElapsedTimeRestrictionViolation,
        CapabilityProcessingFailed,
        TrustedStorageUsageFlagMismatch,
        FeatureNotFound,
        ResponseVerificationFailed,
        CommunicationsError
    }

    public enum MessageStatusCode
    {
        GeneralError = 1
    }

    public enum LicenseSourceOption
    {
        Auto
    }

    public class PublicLicensingException : Exception
    {
        public PublicLicensingException(ErrorCode errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public ErrorCode ErrorCode { get; }
    }

    public interface ILicensing : IDisposable
    {
        ILicenseManager LicenseManager { get; }
    }

    public interface ILicenseManager
    {
        string DeviceName { set; }
        bool ClockWindbackDetected { get; }
        void AddTrustedStorageLicenseSource();
        bool EnableClockWindbackDetection(uint toleranceSeconds, int flags);
        IFeatureCollection GetFeatureCollection(LicenseSourceOption option, bool includeStatusInformation = false);
        ILicense Acquire(string name);
        ILicense Acquire(string name, string version);
        ILicense Acquire(string name, string version, int count);
        ICapabilityRequestOptions CreateCapabilityRequestOptions();
        ICapabilityRequestData CreateCapabilityRequest(ICapabilityRequestOptions options);
        ICapabilityResponse ProcessCapabilityResponse(byte[] responseData);
        ICapabilityResponse GetResponseDetails(byte[] responseData);
    }

    public interface IFeature
    {
        string Name { get; }
        string Version { get; }
        string VendorString { get; }
        string Notice { get; }
        DateTime? StartDate { get; }
        DateTime? Expiration { get; }
        DateTime? Issued { get; }
        int Count { get; }
        bool IsPerpetual { get; }
        int AvailableAcquisitionCount { get; }
        IDictionary<string, IEnumerable<string>> HostIds { get; }
        ErrorCode ValidStatusForAcquisition();
    }

    public interface IFeatureCollection : IEnumerable<IFeature>
    {
        int Count { get; }
    }

    public interface ILicense
    {
        string Version { get; }
        bool ReturnLicense();
    }

    public class FeatureData
    {
        // The stand-in builds no request, so it keeps nothing of a desired feature.
        public FeatureData(string name, string version, int count)
        {
        }
    }

    public interface ICapabilityRequestOptions
    {
        void AddRightsId(string rightsId, int copies);
        void AddDesiredFeature(FeatureData feature);
    }

    public interface ICapabilityRequestData
    {
        byte[] ToArray();
    }

    public interface IResponseStatus
    {
        MessageStatusCode Code { get; }
        string Details { get; }
        string CodeDescription { get; }
    }

    public interface ICapabilityResponse
    {
        IReadOnlyList<IResponseStatus> Status { get; }
        IFeatureCollection FeatureCollection { get; }
        bool ConfirmationRequestNeeded { get; }
    }

    public interface ICommunication
    {
        void SendBinaryMessage(byte[] request, out byte[] response);
    }

    public static class LicensingFactory
    {
        /// <summary>Opens the licensing of one device: the identity, the trusted storage folder and the host ID.</summary>
        public static ILicensing GetLicensing(byte[] identityData, string trustedStoragePath, string hostId)
        {
            return new RefusingLicensing();
        }
    }

    public static class CommFactory
    {
        public static ICommunication Create(string serverUrl)
        {
            return new RefusingCommunication(serverUrl);
        }
    }

    internal sealed class RefusingLicensing : ILicensing, ILicenseManager
    {
        public string DeviceName { get; set; }
        public bool ClockWindbackDetected => false;
        public ILicenseManager LicenseManager => this;

        public void AddTrustedStorageLicenseSource()
        {
        }

        public bool EnableClockWindbackDetection(uint toleranceSeconds, int flags)
        {
            return true;
        }

        // The stand-in's trusted storage never holds a feature.
        public IFeatureCollection GetFeatureCollection(LicenseSourceOption option, bool includeStatusInformation = false)
        {
            return new FeatureCollection();
        }

        public ILicense Acquire(string name)
        {
            return Acquire(name, null, 1);
        }

        public ILicense Acquire(string name, string version)
        {
            return Acquire(name, version, 1);
        }

        public ILicense Acquire(string name, string version, int count)
        {
            throw new PublicLicensingException(ErrorCode.FeatureNotFound,
                $"FlxDotNetClient stand-in: No licence for feature {name} {version} is held; this stand-in grants none.");
        }

        public ICapabilityRequestOptions CreateCapabilityRequestOptions()
        {
            return new CapabilityRequestOptions();
        }

        // No capability request is built: the stand-in cannot sign one for a licence server.
        public ICapabilityRequestData CreateCapabilityRequest(ICapabilityRequestOptions options)
        {
            return null;
        }

        public ICapabilityResponse ProcessCapabilityResponse(byte[] responseData)
        {
            throw new PublicLicensingException(ErrorCode.ResponseVerificationFailed,
                "FlxDotNetClient stand-in: The capability response cannot be verified; this stand-in accepts none.");
        }

        public ICapabilityResponse GetResponseDetails(byte[] responseData)
        {
            return ProcessCapabilityResponse(responseData);
        }

        public void Dispose()
        {
        }
    }

    internal sealed class FeatureCollection : IFeatureCollection
    {
        private readonly List<IFeature> m_Features = new List<IFeature>();

        public int Count => m_Features.Count;

        public IEnumerator<IFeature> GetEnumerator() => m_Features.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    // The stand-in builds no request, so it keeps none of the options.
    internal sealed class CapabilityRequestOptions : ICapabilityRequestOptions
    {
        public void AddRightsId(string rightsId, int copies)
        {
        }

        public void AddDesiredFeature(FeatureData feature)
        {
        }
    }

    internal sealed class RefusingCommunication : ICommunication
    {
        private readonly string m_ServerUrl;

        public RefusingCommunication(string serverUrl)
        {
            m_ServerUrl = serverUrl;
        }

        public void SendBinaryMessage(byte[] request, out byte[] response)
        {
            response = null;
            throw new PublicLicensingException(ErrorCode.CommunicationsError,
                $"FlxDotNetClient stand-in: The licence server {m_ServerUrl} is not contacted; this stand-in sends nothing.");
        }
    }
}
