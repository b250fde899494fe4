/*
 * Holds an API key and secret pair as two settable string properties.
 */
namespace Mirilix.Framework.Doc.Interface
{
    public class CloudStorageAccessInfo
    {
        public CloudStorageAccessInfo()
        {
        }
        public string ApiKey { get; set; }
        public string ApiSecret { get; set; }
    }
}
