/*
 * Tests of the sync store: a DataStoreConductor runs operations and turns one that throws into a
 * null result, the sync manager finds a child connection's parent by its folder path, and the sync
 * files of every registered account are listed when none is named. The last two run inside the
 * launched program and share its sync data store.
 */
using System;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Database;
using Mirilix.PDF.Sync;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.Framework
{
    [Collection("Launched")]
    public class SyncDatabaseTests
    {
        /// <summary>
        /// Wraps a delegate so each test decides what Execute returns or throws.
        /// </summary>
        class Operation : IDataStoreOperation<DataStoreResult>
        {
            public Func<DataStoreResult> Run;
            public DataStoreResult Execute() => Run();
        }

        [Fact]
        public void TheSyncStoreTurnsAFailedOperationIntoNoResult()
        {
            var conductor = new DataStoreConductor();

            var done = conductor.Execute(new Operation { Run = () => new DataStoreResult { IntegerResult = 2 } });
            // The IOException thrown by Run does not reach the test: the conductor hands back
            // null.
            var failed = conductor.Execute(new Operation { Run = () => throw new System.IO.IOException("disk gone") });

            Assert.Equal(2, done.IntegerResult);
            Assert.Null(failed);
        }

        [Fact]
        public void AChildConnectionsParentIsTheConnectionOfItsFolder()
        {
            Launched.Start();
            var sync = Mirilix.Framework.Redline.Core.SyncManager;
            // A new hash each run keeps these entities apart from any stored by earlier runs.
            string hash = Guid.NewGuid().ToString("N");
            var parent = new SyncConnection { AccountHash = hash, Path = "/Projects", Name = "Tower", IsDirectory = true };
            // The child's Path, "/Projects/Tower", is the parent's Path plus its Name, which is
            // what FindParent matches.
            var child = new SyncConnection { AccountHash = hash, Path = "/Projects/Tower", Name = "Drawings", IsDirectory = true };
            sync.DataStore.AddSyncEntity(parent);
            sync.DataStore.AddSyncEntity(child);

            Assert.Equal("Tower", sync.FindParent(child)?.Name);
        }

        [Fact]
        public void TheSyncFilesOfEveryAccountAreListedWhenNoneIsNamed()
        {
            Launched.Start();
            var core = Mirilix.Framework.Redline.Core;
            var manager = (CloudStorageServiceManager)core.DocumentInterfaceManager;
            // Registered only when absent, since an earlier test in this process may have added
            // it.
            if (!manager.DocumentServices.ContainsKey(WebDAVService.WebDavInterfaceName))
                manager.RegisterService(WebDAVService.WebDavInterfaceName, new WebDAVService());
            var account = ACloudStorageAccount.FromName(WebDAVService.WebDavInterfaceName, "you", "secret", "http://127.0.0.1:5091/dav");
            manager.RegisterAccount(account);
            core.SyncManager.DataStore.Insert(new SyncFile { AccountHash = account.Hash, Path = "/", Name = "Plan.pdf" });

            var files = core.SyncManager.DataStore.GetSyncFiles();
            // The account is removed before the assert, so a failed assert does not leave it
            // registered.
            manager.RemoveAccount(account);

            Assert.Contains(files, f => f?.Name == "Plan.pdf");
        }
    }
}
