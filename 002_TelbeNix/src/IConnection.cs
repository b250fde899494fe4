/*
 * A request handle that can be started, cancelled or signalled.
 */
namespace TelbeNix
{
    public interface IConnection
    {
        void Start();

        string CustomRunMode
        {
            get;
        }

        void Cancel();

        void Signal();
    }
}
