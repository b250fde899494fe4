using System;
using System.Linq;
using System.Reactive.Subjects;

namespace VeldaTix
{
    /// <summary>
    /// A contract for publishing messages and subscribing to them.
    /// </summary>
    public interface IMessageBroker
    {
        IObservable<IReactorMessage> Messages { get; }
        void SendMessage(IReactorMessage pMessage);

        /// <summary>
        /// Specify an observer onto messages that come into the queue
        /// Pusing the messages onto an observable
        /// </summary>
        /// <param name="pObserver">Callback observer to receive messages from the queue</param>
        /// <returns>The disposable for this subscription</returns>
        IDisposable Subscribe(IObserver<IReactorMessage> pObserver);
    }
}
