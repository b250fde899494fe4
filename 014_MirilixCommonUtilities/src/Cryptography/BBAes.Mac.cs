/*
 * Adapts a platform Aes instance to IBBAes. Settings pass straight through to it, and each
 * encryptor or decryptor is wrapped as a BBCryptoTransform, which BBCryptoStream later unwraps.
 */
using System.Security.Cryptography;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;

namespace Mirilix.Common.Utilities.Cryptography
{
    public class BBAes : IBBAes
    {
        /// <summary>
        /// One Aes per wrapper; its key size, mode and padding govern every transform it creates
        /// afterwards.
        /// </summary>
        private readonly Aes m_oAes;

        public BBAes()
        {
            m_oAes = Aes.Create();
        }

        #region IBBAes

        public int KeySize
        {
            get { return m_oAes.KeySize; }
            set { m_oAes.KeySize = value; }
        }

        /// <summary>
        /// The casts are numeric, so each BBCipherMode value must equal its CipherMode counterpart,
        /// and likewise BBPaddingMode with PaddingMode.
        /// </summary>
        public BBCipherMode Mode
        {
            get { return (BBCipherMode)m_oAes.Mode; }
            set { m_oAes.Mode = (CipherMode)value; }
        }

        public BBPaddingMode Padding
        {
            get { return (BBPaddingMode)m_oAes.Padding; }
            set { m_oAes.Padding = (PaddingMode)value; }
        }

        /// <summary>
        /// Key and IV come from the caller on each call rather than from the Aes instance's own
        /// key.
        /// </summary>
        public IBBCryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
        {
            return new BBCryptoTransform(m_oAes.CreateDecryptor(rgbKey, rgbIV));
        }

        public IBBCryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
        {
            return new BBCryptoTransform(m_oAes.CreateEncryptor(rgbKey, rgbIV));
        }

        #endregion IBBAes
    }
}
