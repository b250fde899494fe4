using System.ComponentModel;
using VeldaTix;
using Foundation;

namespace VeldaTix.Cocoa.Mac
{
    /// <summary>
    /// Base object that owns a message broker and raises PropertyChanged for its properties.
    /// </summary>
    public class ReactorNSObject : NSObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Event to raise when something changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Message Broker
        /// </summary>
        private IMessageBroker m_oMessages;

        /// <summary>
        /// Message broker used to send and receive messages between objects that implement the I-reactor messaging broker class
        /// </summary>
        public IMessageBroker MessageBroker
        {
            get { return m_oMessages; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ReactorNSObject()
        {
            // Each instance creates its own broker, so messages are not shared between objects
            // unless routed elsewhere.
            m_oMessages = new MessageBroker();
        }

        /// <summary>
        /// Visitor Access for the mainclass to raise changed events
        /// </summary>
        public void RaisePropertyChangedEvent(string pPropertyName)
        {
            // Check for handler
            if (PropertyChanged != null)
            {
                // Passing a null or empty name follows the INotifyPropertyChanged convention that
                // all properties may have changed.
                PropertyChanged(this, new PropertyChangedEventArgs(pPropertyName));
            }
        }

        /// <summary>
        /// Send a message
        /// </summary>
        public void SendMessage(IReactorMessage pParameter)
        {
            // The field is set in the constructor and never cleared here, so this check only
            // matters if a subclass bypasses that.
            if (m_oMessages != null)
	        {
                m_oMessages.SendMessage(pParameter);
	        }
        }
    }
}
