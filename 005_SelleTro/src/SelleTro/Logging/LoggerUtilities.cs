/*
 * Holds one process-wide, settable ILogger, null until a caller assigns it.
 */
namespace SelleTro.Logging
{
    public static class LoggerUtilities
    {
        public static ILogger Logger
        {
            get; set;
        }
    }
}
