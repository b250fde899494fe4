namespace Mirilix.Core.Utilities.Cryptography
{
    // The implementations cast these straight onto the framework's enums, so every value has the
    // framework's number.

    /// <summary>System.Security.Cryptography.CipherMode's numbers.</summary>
    public enum BBCipherMode
    {
        CBC = 1,
        ECB = 2,
        OFB = 3,
        CFB = 4,
        CTS = 5
    }

    /// <summary>System.Security.Cryptography.PaddingMode's numbers.</summary>
    public enum BBPaddingMode
    {
        None = 1,
        PKCS7 = 2,
        Zeros = 3,
        ANSIX923 = 4,
        ISO10126 = 5
    }

    /// <summary>System.Security.Cryptography.CryptoStreamMode's numbers.</summary>
    public enum BBCryptoStreamMode
    {
        Read = 0,
        Write = 1
    }

    /// <summary>System.Security.Cryptography.X509Certificates.X509ContentType's numbers.</summary>
    public enum BBX509ContentType
    {
        Unknown = 0,
        Cert = 1,
        SerializedCert = 2,
        Pfx = 3,
        Pkcs12 = 3,
        SerializedStore = 4,
        Pkcs7 = 5,
        Authenticode = 6
    }
}
