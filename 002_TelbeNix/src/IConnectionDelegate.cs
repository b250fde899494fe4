/*
 * Exposes a connection's response and integer error code, plus a Canceled flag that callers can
 * set.
 */
namespace TelbeNix
{
    public interface IConnectionDelegate
    {
        ConnectionResponse Response
        {
            get;
        }

        bool Canceled
        {
            get;
            set;
        }

        int Error
        {
            get;
        }
    }
}
