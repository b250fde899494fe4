/*
 * Builds the cryptography wrappers: each Create method returns a new instance typed as its
 * interface, so callers depend only on the IBB interfaces. Several wrapper constructors are
 * internal, which makes this factory the way to reach them from outside the assembly. Encryption
 * runs CreateBBAes, then CreateEncryptor on the result, then CreateBBCryptoStream with that
 * transform.
 */
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;

namespace Mirilix.Common.Utilities.Cryptography
{
    public class BBCryptographyFactory : IBBCryptographyFactory
    {
        #region IBBCryptographyFactory

        #region IBBAes

        public IBBAes CreateBBAes()
        {
            return new BBAes();
        }

        #endregion IBBAes

        #region IBBCryptoStream

        /// <summary>
        /// The transform must come from BBAes, because BBCryptoStream casts it to BBCryptoTransform
        /// with as and dereferences the result; any other IBBCryptoTransform implementation ends in
        /// a NullReferenceException.
        /// </summary>
        public IBBCryptoStream CreateBBCryptoStream(Stream pStream, IBBCryptoTransform pBBCryptoTransform,
            BBCryptoStreamMode pCryptoStreamMode)
        {
            return new BBCryptoStream(pStream, pBBCryptoTransform, pCryptoStreamMode);
        }

        #endregion IBBCryptoStream

        #region IBBSHA256

        public IBBSHA256 CreateBBSHA256()
        {
            return new BBSHA256();
        }

        #endregion IBBSHA256

        #region IBBSHA384

        public IBBSHA384 CreateBBSHA384()
        {
            return new BBSHA384();
        }

        #endregion

        #region IBBSHA512

        public IBBSHA512 CreateBBSHA512()
        {
            return new BBSHA512();
        }

        #endregion IBBSHA512

        #region IBBX509Certificate2

        /// <summary>
        /// Returns a certificate that holds no data.
        /// </summary>
        public IBBX509Certificate2 CreateBBX509Certificate2()
        {
            return new BBX509Certificate2();
        }

        /// <summary>
        /// X509Certificate2 parses rawData here and throws CryptographicException when the bytes
        /// are not a readable certificate.
        /// </summary>
        public IBBX509Certificate2 CreateBBX509Certificate2(byte[] rawData)
        {
            return new BBX509Certificate2(rawData);
        }

        #endregion IBBX509Certificate2

        #region IBBRNGCryptoServiceProvider

        /// <summary>
        /// Each call creates a separate random generator.
        /// </summary>
        public IBBRNGCryptoServiceProvider CreateBBRNGCryptoServiceProvider()
        {
            return new BBRNGCryptoServiceProvider();
        }

        #endregion IBBRNGCryptoServiceProvider

        #endregion IBBCryptographyFactory
    }
}
