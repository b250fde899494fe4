// Stand-in for the PDF engine: EncryptionLevelEnum, the ciphers a secured document can be written with.
namespace Mirilix.PDF.Security
{
	public enum EncryptionLevelEnum
	{
		RC4_128,
		AES_128,
		AES_256
	}
}
