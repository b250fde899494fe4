/*
 * Wraps a platform CryptoStream so callers can encrypt or decrypt through IBBCryptoStream. The
 * inner transform is taken from the BBCryptoTransform that BBAes produced, and reads, writes, the
 * final flush and disposal all pass straight through.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;

namespace Mirilix.Common.Utilities.Cryptography
{
    public class BBCryptoStream : IBBCryptoStream
    {
        private readonly CryptoStream m_oCryptoStream;

        /// <summary>
        /// BBCryptoStreamMode is cast numerically to CryptoStreamMode, so their values must match.
        /// </summary>
        internal BBCryptoStream(Stream pStream, IBBCryptoTransform pBBCryptoTransform, BBCryptoStreamMode pCryptoStreamMode)
        {
            m_oCryptoStream = new CryptoStream(pStream, (pBBCryptoTransform as BBCryptoTransform).CryptoTransform, (CryptoStreamMode)pCryptoStreamMode);
        }

        #region IBBCryptoStream

        #region IDisposable

        /// <summary>
        /// Disposing the CryptoStream also closes the stream it wraps.
        /// </summary>
        public void Dispose()
        {
            m_oCryptoStream.Dispose();
        }

        #endregion IDisposable

        #region ICryptoStream

        /// <summary>
        /// In write mode, call this after the last Write so the final padded block reaches the
        /// underlying stream.
        /// </summary>
        public void FlushFinalBlock()
        {
            m_oCryptoStream.FlushFinalBlock();
        }

        /// <summary>
        /// Can return fewer bytes than count; zero means the input is exhausted.
        /// </summary>
        public int Read(Byte[] buffer, int offset, int count)
        {
            return m_oCryptoStream.Read(buffer, offset, count);
        }

        public void Write(Byte[] buffer, int offset, int count)
        {
            m_oCryptoStream.Write(buffer, offset, count);
        }

        #endregion ICryptoStream

        #endregion IBBCryptoStream
    }
}
