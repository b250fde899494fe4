/*
 * Declares a byte-hashing interface and the OAuth client settings: hosts, consumer key and secret,
 * request URLs and a code that can be set.
 */
namespace TelbeNix.OAuth
{

    public interface IHashAlgorithm
    {
        string Compute(byte[] pToken);
    }

    public interface IOAuthConsumer
    {
        string Host { get; }

        string AuthorizeHost { get; }

        string ConsumerKey { get; }

        string ConsumerSecret { get; }

        string RequestCodeUrl { get; }

        string RequestTokenUrl { get; }

        string Code { get; set; }
    }
}
