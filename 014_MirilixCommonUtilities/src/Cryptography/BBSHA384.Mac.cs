/*
 * Computes SHA-384 digests through IBBSHA384, with one hash object held by each wrapper.
 */
using System;
using System.Security.Cryptography;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;

namespace Mirilix.Common.Utilities.Cryptography
{
    public class BBSHA384 : IBBSHA384
    {
        private readonly SHA384 m_oSHA384;

        internal BBSHA384()
        {
            m_oSHA384 = SHA384.Create();
        }

        #region ISHA384
        /// <summary>
        /// Returns a new 48-byte array; a null buffer throws ArgumentNullException.
        /// </summary>
        public Byte[] ComputeHash(Byte[] buffer)
        {
            return m_oSHA384.ComputeHash(buffer);
        }
        #endregion ISHA384
    }
}
