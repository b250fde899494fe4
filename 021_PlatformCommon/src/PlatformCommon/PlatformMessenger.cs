namespace PlatformCommon
{
    using SelleTro.Message;

    /// <summary>
    /// Base implementation of a messenger to wrap platform independent messages before they are passed to the platform specific version.
    /// </summary>
    public class PlatformMessenger : IMessenger
    {
        private IMessenger m_oMessenger;

        /// <summary>
        /// Initializes a new instance of the PlatformMessenger class.
        /// </summary>
        /// <param name="pMessenger">The underlying messenger to be wrapped.</param>
        public PlatformMessenger(IMessenger pMessenger)
        {
            // The wrapped messenger is stored as given. Every alert is forwarded to it, so it has
            // to be set before the first message is sent.
            m_oMessenger = pMessenger;
        }

        /// <summary>
        /// Sends the message to be queued.
        /// </summary>
        /// <param name="pAlertMessage">The message to be queued.</param>
        public virtual void SendAlertMessage(IAlertMessage pAlertMessage)
        {
            // Nothing is added or filtered here. Subclasses override this method to adapt a
            // message before passing it on.
            m_oMessenger.SendAlertMessage(pAlertMessage);
        }
    }
}
