// Stand-in for Plugin.Fingerprint: a device whose fingerprint reader is available and accepts
// every scan, or refuses it when the setting NORRIRO_FINGERPRINT is "refuse"; "none" means the
// device has no reader.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; set; } = new StandInFingerprint();
    }

    class StandInFingerprint : IFingerprint
    {
        static string Setting => Environment.GetEnvironmentVariable("NORRIRO_FINGERPRINT") ?? "accept";

        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
            => Task.FromResult(Setting != "none");

        public Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false)
            => Task.FromResult(Setting == "none" ? FingerprintAvailability.NoSensor : FingerprintAvailability.Available);

        public Task<AuthenticationType> GetAuthenticationTypeAsync()
            => Task.FromResult(Setting == "none" ? AuthenticationType.None : AuthenticationType.Fingerprint);

        /// <summary>
        /// Ignores the token and the request's other settings and returns only Succeeded or Failed,
        /// never Canceled; any setting but accept fails.
        /// </summary>
        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
        {
            Console.WriteLine($"[fingerprint] {authRequestConfig.Title}: {authRequestConfig.Reason} -> {Setting}");
            var accepted = Setting == "accept";
            return Task.FromResult(new FingerprintAuthenticationResult
            {
                Status = accepted ? FingerprintAuthenticationResultStatus.Succeeded : FingerprintAuthenticationResultStatus.Failed
            });
        }
    }
}

namespace Plugin.Fingerprint.Abstractions
{
    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
        Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false);
        Task<AuthenticationType> GetAuthenticationTypeAsync();
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
    }

    public enum FingerprintAvailability { Available, NoSensor, NoFingerprint, Unknown }

    public enum AuthenticationType { None, Fingerprint, Face }

    /// <summary>
    /// Fewer statuses than the plugin's, which also has values such as FallbackRequested and
    /// TooManyAttempts.
    /// </summary>
    public enum FingerprintAuthenticationResultStatus { Succeeded, Failed, Canceled }

    public class FingerprintAuthenticationResult
    {
        public FingerprintAuthenticationResultStatus Status { get; set; }
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason) { Title = title; Reason = reason; }
        public string Title { get; }
        public string Reason { get; }
    }
}
