/*
 * Exposes the platform cryptographic random generator through IBBRNGCryptoServiceProvider.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;

namespace Mirilix.Common.Utilities.Cryptography
{
	public class BBRNGCryptoServiceProvider : IBBRNGCryptoServiceProvider
	{
		private readonly RNGCryptoServiceProvider m_oRNGCryptoServiceProvider;
		internal BBRNGCryptoServiceProvider()
		{
			m_oRNGCryptoServiceProvider = new RNGCryptoServiceProvider();
		}

		/// <summary>
		/// Fills every byte of data in place; an empty array is left as it is.
		/// </summary>
		public void GetBytes(Byte[] data)
		{
			m_oRNGCryptoServiceProvider.GetBytes(data);
		}

	}
}
