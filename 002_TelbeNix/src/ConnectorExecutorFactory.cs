/*
 * Declares a contract for creating IConnectorExecutor instances, plus a static, settable Factory
 * slot that holds one shared implementation.
 */
namespace TelbeNix
{
    public interface IConnectorExecutorFactory
    {
         IConnectorExecutor CreateExecutor();
    }
    public abstract class ConnectorExecutorFactory : IConnectorExecutorFactory
    {
        public static IConnectorExecutorFactory Factory { get; set; }

        public abstract IConnectorExecutor CreateExecutor();

    }
}
