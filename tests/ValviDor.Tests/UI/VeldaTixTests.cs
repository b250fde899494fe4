/*
 * Exercises the VeldaTix pieces the UI is built on: a two-way property binder, ReactorCommand with
 * its CanExecute check and its error routes, the message broker on a ReactorObject, and the
 * TypeInjector, which hands out new or cached instances. Each test uses tiny local models so the
 * behaviour can be traced step by step.
 */
using System;
using System.Collections.Generic;
using VeldaTix;
using VeldaTix.Injector;
using Xunit;

namespace ValviDor.Tests.UI
{
    public class VeldaTixTests
    {
        class Model : ReactorObject
        {
            string m_sName;
            public string Name { get { return m_sName; } set { this.RaiseAndSetIfChanged(ref m_sName, value); } }
        }

        [Fact]
        public void BinderKeepsBothSidesInStep()
        {
            var vm = new Model { Name = "a" };
            var view = new Model();
            int viewChanges = 0;
            view.PropertyChanged += (s, e) => viewChanges++;

            using (view.Bind(vm, view, s => s.Name, t => t.Name))
            {
                vm.Name = "from model";
                Assert.Equal("from model", view.Name);
                view.Name = "from view";
                Assert.Equal("from view", vm.Name);
                // Two changes: one pushed from the model and one set directly. Copying back to the
                // model does not echo, and Bind did not copy the starting "a" across, which would
                // have made it three.
                Assert.Equal(2, viewChanges);
            }
            vm.Name = "after dispose";
            Assert.Equal("from view", view.Name);
        }

        [Fact]
        public void ReactorCommandRunsOnlyWhenItCanAndReportsErrors()
        {
            bool can = false;
            var runs = new List<object>();
            var command = ReactorCommand.Create(p => can, p => runs.Add(p));
            command.Execute(1);
            // CanExecute is checked on each Execute; while it is false the action is skipped
            // without an error.
            Assert.Empty(runs);
            can = true;
            command.Execute(2);
            Assert.Equal(new object[] { 2 }, runs);

            var errors = new List<Exception>();
            // When an error handler is given, the exception goes to it instead of escaping
            // Execute.
            var failing = new ReactorCommand(null, p => throw new InvalidOperationException("no"), errors.Add);
            failing.Execute(null);
            Assert.IsType<InvalidOperationException>(Assert.Single(errors));

            var reported = new List<object>();
            var unhandled = new ReactorCommand(p => throw new InvalidOperationException("no"));
            // Without a handler, failures are published on the Exceptions stream.
            unhandled.Exceptions.Subscribe(reported.Add);
            unhandled.Execute(null);
            Assert.Single(reported);
        }

        [Fact]
        public void MessageBrokerDeliversToSubscriberOnlyAfterSubscribing()
        {
            var model = new Model();
            // This message is sent before anyone subscribes, and the broker does not keep it for
            // later.
            model.SendMessage(new ReactorMessage { Type = "early" });
            var seen = new List<IReactorMessage>();
            model.MessageBroker.Subscribe(new Observer(seen));
            model.SendMessage(new ReactorMessage { Type = "Saved", MessageType = ReactorMessageType.Alert, Payload = 3 });
            var message = Assert.Single(seen);
            Assert.Equal("Saved", message.Type);
            Assert.Equal(3, message.Payload);
        }

        class Observer : IObserver<IReactorMessage>
        {
            readonly List<IReactorMessage> m_oSeen;
            public Observer(List<IReactorMessage> seen) { m_oSeen = seen; }
            public void OnNext(IReactorMessage value) { m_oSeen.Add(value); }
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }

        [Fact]
        public void TypeInjectorResolvesNewAndCached()
        {
            ITypeResolver injector = new TypeInjector();
            injector.Register(typeof(IMessageBroker), typeof(MessageBroker));
            // This is a second registration for the same interface; the test expects the first
            // one, MessageBroker, to stay in effect.
            injector.Register(typeof(IMessageBroker), typeof(Model));

            // Passing true gives a new instance every time; passing false gives one cached
            // instance, which the non-generic Resolve does not share.
            var fresh = injector.Resolve<IMessageBroker>(true);
            Assert.IsType<MessageBroker>(fresh);
            Assert.NotSame(fresh, injector.Resolve<IMessageBroker>(true));
            var cached = injector.Resolve<IMessageBroker>(false);
            Assert.Same(cached, injector.Resolve<IMessageBroker>(false));
            Assert.NotSame(cached, injector.Resolve(typeof(IMessageBroker)));
            // An unregistered type gives null rather than an exception.
            Assert.Null(injector.Resolve(typeof(IView<Model>)));
        }
    }
}
