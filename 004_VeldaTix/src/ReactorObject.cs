/*
 * Base class for observable objects: it raises PropertyChanged by name on request and owns its own
 * MessageBroker for sending messages. The handler delegate sits in a field behind synchronized add
 * and remove accessors, and RaisePropertyChangedEvent invokes it. Binder's property streams match
 * on the names raised here, so each name must equal the property name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VeldaTix
{
    public class ReactorObject : INotifyPropertyChanged
    {
        #region Attributes
        private IMessageBroker m_oMessages;
        private PropertyChangedEventHandler m_oEvent;
        #endregion Attributes

        #region Constructors
        public ReactorObject()
        {
            // Each instance gets a separate broker with the Immediate scheduler, so messages reach
            // its subscribers inline.
            m_oMessages = new MessageBroker();
        }
        #endregion Constructors

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized locks on the instance, so concurrent add and remove calls do not lose
            // handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_oEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_oEvent -= value;
            }
        }
        #endregion INotifyPropertyChanged

        #region Properties
        public IMessageBroker MessageBroker
        {
            get
            {
                return m_oMessages;
            }
        }
        #endregion Properties

        #region Methods
        public void RaisePropertyChangedEvent(string pPropertyName)
        {
            if (m_oEvent != null)
            {
                m_oEvent(this, new PropertyChangedEventArgs(pPropertyName));
            }
        }

        public void SendMessage(IReactorMessage pParameter)
        {
            if (m_oMessages != null)
            {
                m_oMessages.SendMessage(pParameter);
            }
        }
        #endregion Methods
    }
}
