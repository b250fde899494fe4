/*
 * Checks the BB cryptography wrappers against the .NET framework. Every wrapper enum must give
 * each name the same number as the framework enum it is cast onto. An AES encrypt-and-decrypt
 * round trip through the factory's crypto streams must return the exact input.
 */
using System.IO;
using System.Text;
using Mirilix.Common.Utilities.Cryptography;
using Mirilix.Core.Utilities.Cryptography;
using Xunit;

namespace ValviDor.Tests.Clients
{
	public class CryptographyTests
	{
		// The wrappers cast these enums straight onto the framework's.
		[Theory]
		[InlineData(typeof(BBCipherMode), typeof(System.Security.Cryptography.CipherMode))]
		[InlineData(typeof(BBPaddingMode), typeof(System.Security.Cryptography.PaddingMode))]
		[InlineData(typeof(BBCryptoStreamMode), typeof(System.Security.Cryptography.CryptoStreamMode))]
		[InlineData(typeof(BBX509ContentType), typeof(System.Security.Cryptography.X509Certificates.X509ContentType))]
		public void EnumNumbersAreTheFrameworks(System.Type ours, System.Type framework)
		{
			// Enum.Parse throws if the framework enum lacks a name, so a name found only in the
			// wrapper also fails the test. Convert.ToInt32 lets enums with different underlying
			// types be compared.
			foreach (var name in System.Enum.GetNames(ours))
				Assert.Equal(System.Convert.ToInt32(System.Enum.Parse(ours, name)), System.Convert.ToInt32(System.Enum.Parse(framework, name)));
		}

		[Fact]
		public void AesEncryptThenDecryptGivesTheInputBack()
		{
			var factory = new BBCryptographyFactory();
			// A 32-byte key selects AES-256, and the IV is one 16-byte block. Both are random, so
			// the round trip cannot pass on fixed bytes.
			var key = new byte[32];
			var iv = new byte[16];
			factory.CreateBBRNGCryptoServiceProvider().GetBytes(key);
			factory.CreateBBRNGCryptoServiceProvider().GetBytes(iv);
			var aes = factory.CreateBBAes();
			// The cipher length asserted below depends on these defaults, CBC with PKCS7.
			Assert.Equal(BBCipherMode.CBC, aes.Mode);
			Assert.Equal(BBPaddingMode.PKCS7, aes.Padding);
			var input = Encoding.UTF8.GetBytes("a markup's hidden text");

			var encrypted = new MemoryStream();
			using (var stream = factory.CreateBBCryptoStream(encrypted, aes.CreateEncryptor(key, iv), BBCryptoStreamMode.Write))
			{
				stream.Write(input, 0, input.Length);
				// This pads and writes the last block before the MemoryStream is read.
				stream.FlushFinalBlock();
			}
			var cipher = encrypted.ToArray();
			// The input is 22 UTF-8 bytes, and PKCS7 pads it to the next multiple of 16: 22 + 10 =
			// 32.
			Assert.Equal(32, cipher.Length);

			var output = new byte[64];
			int read = 0, count;
			// Read may return fewer bytes than asked for, so the loop runs until it returns 0.
			using (var stream = factory.CreateBBCryptoStream(new MemoryStream(cipher), aes.CreateDecryptor(key, iv), BBCryptoStreamMode.Read))
				while ((count = stream.Read(output, read, output.Length - read)) > 0)
					read += count;
			// The decryptor strips the padding, so read ends at 22 and the slice drops the unused
			// tail of the 64-byte buffer.
			Assert.Equal(input, output[..read]);
		}
	}
}
