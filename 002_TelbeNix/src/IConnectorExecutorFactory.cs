/*
 * Supplies IConnectorExecutor instances that connectors run their requests with.
 */
namespace TelbeNix
{
    public interface IConnectorExecutorFactory
    {
        IConnectorExecutor CreateExecutor();
    }
}
