using System;
using System.IO;

namespace Mirilix.Core.Utilities.Cryptography
{
    /// <summary>
    /// Creates the platform's implementations of the cryptography interfaces below.
    /// </summary>
    public interface IBBCryptographyFactory
    {
        IBBAes CreateBBAes();
        IBBCryptoStream CreateBBCryptoStream(Stream pStream, IBBCryptoTransform pBBCryptoTransform, BBCryptoStreamMode pCryptoStreamMode);
        IBBSHA256 CreateBBSHA256();
        IBBSHA384 CreateBBSHA384();
        IBBSHA512 CreateBBSHA512();
        IBBX509Certificate2 CreateBBX509Certificate2();
        IBBX509Certificate2 CreateBBX509Certificate2(byte[] rawData);
        IBBRNGCryptoServiceProvider CreateBBRNGCryptoServiceProvider();
    }

    public interface IBBAes
    {
        int KeySize { get; set; }
        BBCipherMode Mode { get; set; }
        BBPaddingMode Padding { get; set; }
        IBBCryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV);
        IBBCryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV);
    }

    public interface IBBCryptoTransform
    {
        int InputBlockSize { get; }
        int TransformBlock(byte[] inputBuffer, int inputOffset, int inputSize, byte[] outputBuffer, int outputOffset);
    }

    public interface IBBCryptoStream : IDisposable
    {
        void FlushFinalBlock();
        int Read(Byte[] buffer, int offset, int count);
        void Write(Byte[] buffer, int offset, int count);
    }

    public interface IBBSHA256
    {
        Byte[] ComputeHash(Byte[] buffer);
    }

    public interface IBBSHA384
    {
        Byte[] ComputeHash(Byte[] buffer);
    }

    public interface IBBSHA512
    {
        Byte[] ComputeHash(Byte[] buffer);
    }

    public interface IBBRNGCryptoServiceProvider
    {
        void GetBytes(Byte[] data);
    }

    public interface IBBX509Certificate2
    {
        string IssuerName { get; }
        DateTime NotAfter { get; }
        DateTime NotBefore { get; }
        string SubjectName { get; }
        string Thumbprint { get; }
        byte[] Export(BBX509ContentType contentType);
        void Reset();
    }
}
