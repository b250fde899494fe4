/*
 * Computes SHA-256 digests through IBBSHA256, with one hash object held by each wrapper.
 */
using System;
using System.Security.Cryptography;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;

namespace Mirilix.Common.Utilities.Cryptography
{
    public class BBSHA256 : IBBSHA256
    {
        private readonly SHA256 m_oSHA256;
        internal BBSHA256()
        {
            m_oSHA256 = new SHA256Managed();
        }

        #region ISHA256
        /// <summary>
        /// Returns a new 32-byte array; a null buffer throws ArgumentNullException.
        /// </summary>
        public Byte[] ComputeHash(Byte[] buffer)
        {
            return m_oSHA256.ComputeHash(buffer);
        }

        #endregion
    }
}
