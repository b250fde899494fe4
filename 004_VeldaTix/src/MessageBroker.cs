/*
 * Relays messages from SendMessage to every current subscriber through one Rx Subject; messages
 * sent before a subscription are not replayed.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace VeldaTix
{
    public class MessageBroker : IMessageBroker
    {
        #region Fields
        private Subject<IReactorMessage> m_oMessages;
        private IScheduler m_oScheduler;
        #endregion

        #region Constructors / Destructors
        public MessageBroker()
            : this(Scheduler.Immediate)
        {

        }

        public MessageBroker(IScheduler pScheduler)
        {
            m_oMessages = new Subject<IReactorMessage>();
            // A null scheduler falls back to Immediate.
            m_oScheduler = pScheduler ?? Scheduler.Immediate;
        }
        #endregion

        #region IMessageBroker
        public IObservable<IReactorMessage> Messages
        {
            get { return m_oMessages; }
        }


        /// <summary>
        /// Observers added here get messages through the scheduler, so with Immediate delivery runs
        /// inline in SendMessage. Subscribers to Messages bypass the scheduler.
        /// </summary>
        public IDisposable Subscribe(IObserver<IReactorMessage> pObserver)
        {
            return m_oMessages.ObserveOn(m_oScheduler)
                              .Subscribe(pObserver);
        }

        public void SendMessage(IReactorMessage pMessage)
        {
            if (m_oMessages != null)
            {
                m_oMessages.OnNext(pMessage);
            }
        }
        #endregion
    }
}
