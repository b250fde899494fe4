/*
 * Holds a platform ICryptoTransform behind IBBCryptoTransform; BBAes creates it, and
 * BBCryptoStream reaches the inner transform through the internal CryptoTransform property.
 */
using System.Security.Cryptography;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;

namespace Mirilix.Common.Utilities.Cryptography
{
    public class BBCryptoTransform : IBBCryptoTransform
    {
        private readonly ICryptoTransform m_oCryptoTransform;

        internal BBCryptoTransform(ICryptoTransform pCryptoTransform)
        {
            m_oCryptoTransform = pCryptoTransform;
        }

        #region IBBCryptoTransform

        /// <summary>
        /// Internal, so only this assembly, BBCryptoStream among it, can get at the platform
        /// transform.
        /// </summary>
        internal ICryptoTransform CryptoTransform
        {
            get { return m_oCryptoTransform; }
        }

        #region CryptoTransform

        public int InputBlockSize
        {
            get { return m_oCryptoTransform.InputBlockSize; }
        }

        /// <summary>
        /// inputSize is expected to be a multiple of InputBlockSize; the return value counts the
        /// bytes written to outputBuffer from outputOffset on. The final padded block comes from
        /// BBCryptoStream.FlushFinalBlock.
        /// </summary>
        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputSize, byte[] outputBuffer, int outputOffset)
        {
            return m_oCryptoTransform.TransformBlock(inputBuffer, inputOffset, inputSize, outputBuffer, outputOffset);
        }

        #endregion CryptoTransform

        #endregion IBBCryptoTransform
    }
}
