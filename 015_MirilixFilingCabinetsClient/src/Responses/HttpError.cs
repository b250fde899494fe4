namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// Model class that represents a http error.
    /// </summary>
    public class HttpError
    {
        /// <summary>
        /// Gets or sets the message of error.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the exceptionstatusCode of error.
        /// </summary>
        public string ExceptionMessage { get; set; }

        /// <summary>
        /// Gets or sets the exceptionType of error.
        /// </summary>
        public string ExceptionType { get; set; }

        /// <summary>
        /// Gets or sets the stackTrace of error.
        /// </summary>
        public string StackTrace { get; set; }

        /// <summary>
        /// Gets or sets the messageDetail of error.
        /// </summary>
        public string MessageDetail { get; set; }
    }
}
