/*
 * Answers NSUrlSession server-trust challenges. EvaluateTrust first checks the host against a
 * static set of trusted domains, then falls back to the system's evaluation of the certificate
 * chain. On a pass it answers with a credential built from that trust. Every instance shares the
 * set.
 */
using System;
using System.Collections.Generic;
using Foundation;

namespace TelbeNix
{
    // Defines the constants used for server authentication
    public class ServerTrustSession
    {
        // key to store current trust session
        public const string KEY_TRUSTED_DOMAINS = "TrustedDomains";

        public const string KEY_DOMAIN = "Domain";

        // This connection represents a connection to the server.
        private IConnection _connection;

        /// <summary>
        /// The static constructor creates the set before any instance or static member can read it.
        /// </summary>
        static ServerTrustSession()
        {
            // The domains this connector has been told to trust.
            TrustedDomains = new HashSet<string>();
        }

        public ServerTrustSession(IConnection pConnection)
        {
            this._connection = pConnection;
        }

        /// <summary>
        /// Only this class can replace the set, but callers can add or remove hosts on it.
        /// </summary>
        public static HashSet<string> TrustedDomains { get; private set; }

        public void EvaluateTrust(NSUrlAuthenticationChallenge pChallenge,
            Action<NSUrlSessionAuthChallengeDisposition, NSUrlCredential> pCompletionHandler)
        {
            if (CanTrustServer(pChallenge.ProtectionSpace))
            {
                TrustServer(pChallenge, pCompletionHandler);
            }
            else
            {
                AskToTrustServer(pChallenge, pCompletionHandler);
            }
        }

        private void AskToTrustServer(NSUrlAuthenticationChallenge pChallenge,
            Action<NSUrlSessionAuthChallengeDisposition, NSUrlCredential> pCompletionHandler)
        {
        }

        private static void TrustServer(NSUrlAuthenticationChallenge challenge,
            Action<NSUrlSessionAuthChallengeDisposition, NSUrlCredential> pCompletionHandler)
        {
            // The credential is built from the server's own trust object, so using it accepts the
            // presented chain.
            var c = NSUrlCredential.FromTrust(challenge.ProtectionSpace.ServerSecTrust);
            pCompletionHandler(NSUrlSessionAuthChallengeDisposition.UseCredential, c);
        }

        private static bool CanTrustServer(NSUrlProtectionSpace pProtectionSpace)
        {
            // A listed host skips certificate evaluation entirely; the lookup is exact and
            // case-sensitive.
            if (TrustedDomains.Contains(pProtectionSpace.Host))
            {
                return true;
            }
            Security.SecTrust secure = pProtectionSpace.ServerSecTrust;
            var result = secure.Evaluate();
            // Unspecified and Proceed both mean the chain passed; any other result returns false.
            return result == Security.SecTrustResult.Unspecified || result == Security.SecTrustResult.Proceed;
        }
    }
}
