/*
 * Wraps an X509Certificate2 behind IBBX509Certificate2, exposing its names, validity dates,
 * thumbprint, export and reset. The inner certificate stays public so platform code can use it
 * directly.
 */
using System.Security.Cryptography.X509Certificates;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;

namespace Mirilix.Common.Utilities.Cryptography
{
    public class BBX509Certificate2 : IBBX509Certificate2
    {
        internal BBX509Certificate2()
        {
            X509Certificate2 = new X509Certificate2();
        }

        /// <summary>
        /// The bytes are parsed in the constructor, so unreadable certificate data throws
        /// CryptographicException here.
        /// </summary>
        public BBX509Certificate2(byte[] rawData)
        {
            X509Certificate2 = new X509Certificate2(rawData);
        }

        /// <summary>
        /// Keeps the given certificate by reference, so calling Reset on this wrapper also clears
        /// the caller's certificate.
        /// </summary>
        public BBX509Certificate2(X509Certificate2 pX509Certificate2)
        {
            X509Certificate2 = pX509Certificate2;
        }

        #region IBBX509Certificate2

        public X509Certificate2 X509Certificate2 { get; }

        public string IssuerName
        {
            get { return X509Certificate2.IssuerName.Name; }
        }

        /// <summary>
        /// X509Certificate2 reports NotAfter and NotBefore in local time.
        /// </summary>
        public System.DateTime NotAfter
        {
            get { return X509Certificate2.NotAfter; }
        }

        public System.DateTime NotBefore
        {
            get { return X509Certificate2.NotBefore; }
        }

        public string SubjectName
        {
            get { return X509Certificate2.SubjectName.Name; }
        }

        /// <summary>
        /// The hex form of the certificate's SHA-1 hash.
        /// </summary>
        public string Thumbprint
        {
            get { return X509Certificate2.Thumbprint; }
        }

        /// <summary>
        /// The enum is cast numerically, so BBX509ContentType values must match X509ContentType.
        /// </summary>
        public byte[] Export(BBX509ContentType contentType)
        {
            return X509Certificate2.Export((X509ContentType)contentType);
        }

        public void Reset()
        {
            X509Certificate2.Reset();
        }

        #endregion IBBX509Certificate2
    }
}
