/*
 * Computes SHA-512 digests through IBBSHA512, with one hash object held by each wrapper.
 */
using System;
using System.Security.Cryptography;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;

namespace Mirilix.Common.Utilities.Cryptography
{
    public class BBSHA512 : IBBSHA512
    {
        private readonly SHA512 m_oSHA512;

        internal BBSHA512()
        {
            m_oSHA512 = SHA512.Create();
        }

        #region ISHA512

        /// <summary>
        /// Returns a new 64-byte array; a null buffer throws ArgumentNullException.
        /// </summary>
        public Byte[] ComputeHash(Byte[] buffer)
        {
            return m_oSHA512.ComputeHash(buffer);
        }

        #endregion ISHA512
    }
}
