/*
 * Checks the command types view models bind to. A RelayCommand asks its predicate in CanExecute
 * and passes the parameter to its action. The handler form passes the parameter as the sender and
 * a fixed EventArgs. An AsyncCommand's ExecuteAsync finishes only after the task has run, and it
 * lets a thrown exception out.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.ViewModels;
using Xunit;

namespace ValviDor.Tests.Framework
{
    public class CommandTests
    {
        [Fact]
        public void RelayCommandAsksItsPredicateAndRunsItsAction()
        {
            object received = null;
            // The predicate allows only positive integers, so 1 may run and 0 may not.
            var command = new RelayCommand(p => received = p, p => (int)p > 0);

            Assert.True(command.CanExecute(1));
            Assert.False(command.CanExecute(0));
            command.Execute(7);
            Assert.Equal(7, received);
        }

        [Fact]
        public void RelayCommandWithAHandlerPassesTheParameterAsSender()
        {
            object sender = null;
            var args = new EventArgs();
            EventArgs receivedArgs = null;
            // With no predicate given, CanExecute is expected to be true even for null.
            var command = new RelayCommand((s, e) => { sender = s; receivedArgs = e; }, args);

            Assert.True(command.CanExecute(null));
            command.Execute("page");
            Assert.Equal("page", sender);
            // The same EventArgs instance given at construction reaches the handler, not a copy.
            Assert.Same(args, receivedArgs);
        }

        [Fact]
        public async Task AsyncCommandRunsItsTaskAndReportsItsFailure()
        {
            int runs = 0;
            // Task.Yield makes the body finish after an await, so the later runs check proves
            // ExecuteAsync waited for the whole task.
            var command = new AsyncCommand(async p => { await Task.Yield(); runs += (int)p; }, p => p != null, AFramework.Core.CommandManager);

            Assert.False(command.CanExecute(null));
            await command.ExecuteAsync(2);
            Assert.Equal(2, runs);

            // The exception must come out of ExecuteAsync to the awaiting caller instead of being
            // swallowed.
            var failing = new AsyncCommand(p => throw new InvalidOperationException("no"), AFramework.Core.CommandManager);
            await Assert.ThrowsAsync<InvalidOperationException>(() => failing.ExecuteAsync(null));
        }
    }
}
