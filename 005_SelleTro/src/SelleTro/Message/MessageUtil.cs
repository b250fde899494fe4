/*
 * Holds one process-wide, settable IMessenger, null until a caller assigns it.
 */
namespace SelleTro.Message
{
    public static class MessageUtil
    {
        public static IMessenger Messenger
        {
            get; set;
        }
    }
}
