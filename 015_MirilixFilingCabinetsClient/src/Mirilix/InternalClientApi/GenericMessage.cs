namespace Mirilix.InternalClientApi
{
    /// <summary>
    /// A body naming the action the service is to take, e.g. "setlatest".
    /// </summary>
    public class GenericMessage
    {
        public string action { get; set; }
    }
}
