using System.IO;
using System.Text;
using Mirilix.Common.Utilities.Cryptography;
using Mirilix.Core.Utilities.Cryptography;
using Xunit;

namespace ValviDor.Tests.Clients
{
	public class CryptographyTests
	{
		[Fact]
		public void AesEncryptThenDecryptGivesTheInputBack()
		{
			var factory = new BBCryptographyFactory();
			var key = new byte[32];
			var iv = new byte[16];
			factory.CreateBBRNGCryptoServiceProvider().GetBytes(key);
			factory.CreateBBRNGCryptoServiceProvider().GetBytes(iv);
			var aes = factory.CreateBBAes();
			Assert.Equal(BBCipherMode.CBC, aes.Mode);
			Assert.Equal(BBPaddingMode.PKCS7, aes.Padding);
			var input = Encoding.UTF8.GetBytes("a markup's hidden text");

			var encrypted = new MemoryStream();
			using (var stream = factory.CreateBBCryptoStream(encrypted, aes.CreateEncryptor(key, iv), BBCryptoStreamMode.Write))
			{
				stream.Write(input, 0, input.Length);
				stream.FlushFinalBlock();
			}
			var cipher = encrypted.ToArray();
			Assert.Equal(32, cipher.Length);

			var output = new byte[64];
			int read = 0, count;
			using (var stream = factory.CreateBBCryptoStream(new MemoryStream(cipher), aes.CreateDecryptor(key, iv), BBCryptoStreamMode.Read))
				while ((count = stream.Read(output, read, output.Length - read)) > 0)
					read += count;
			Assert.Equal(input, output[..read]);
		}
	}
}
