/*
 * Checks that DataStoreConductor runs an operation and returns its result. An operation that
 * throws gives null instead of passing the exception on, as the IOException case shows.
 */
using System;
using Mirilix.PDF.Database;
using Xunit;

namespace ValviDor.Tests.Framework
{
    public class SyncDatabaseTests
    {
        class Operation : IDataStoreOperation<DataStoreResult>
        {
            /// <summary>
            /// The body is a delegate so each test case can pick a result or a throw inline.
            /// </summary>
            public Func<DataStoreResult> Run;
            public DataStoreResult Execute() => Run();
        }

        [Fact]
        public void TheSyncStoreTurnsAFailedOperationIntoNoResult()
        {
            var conductor = new DataStoreConductor();

            var done = conductor.Execute(new Operation { Run = () => new DataStoreResult { IntegerResult = 2 } });
            var failed = conductor.Execute(new Operation { Run = () => throw new System.IO.IOException("disk gone") });

            Assert.Equal(2, done.IntegerResult);
            // The IOException does not reach the test; the failed call just gives null.
            Assert.Null(failed);
        }
    }
}
