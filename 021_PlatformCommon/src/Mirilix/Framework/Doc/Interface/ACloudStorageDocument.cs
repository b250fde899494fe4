using System;
using System.IO;
using System.Threading;
using TelbeNix;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Dependencies.DocComponents;
using Mirilix.PDF.Sync;
using CoreGraphics;
using SelleTro.Framework;

namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// sort of "is the lowest level thing Revu has to play with".
    /// </summary>
    public abstract class ACloudStorageDocument : ACloudStorageEntity, IDocumentSource, IDMSDocumentPaths
    {
        /// <summary>
        /// there is no equivalent of spending gobs of time on this why it happens so fast
        /// </summary>
        public static string WILL_UNDO_CHECKOUT = "Will Undo Checkout";

        /// <summary>
        /// this is the happy opposite of WILL_UNDO_CHECKOUT.
        /// </summary>
        public static string DID_UNDO_CHECKOUT = "Did Undo Checkout";

        /// <summary>
        /// These names pair with WILL_UNDO_CHECKOUT and DID_UNDO_CHECKOUT above.
        /// </summary>
        public static string DID_CHECKIN = "Did Check In";

        public static string DID_CHECKOUT = "Did Check Out";

        public static string DID_ADD_FILE_TO_PROJECT = "Did Add File to Project";

        /// <summary>
        /// server path, but as a variable so we can set it before placing it in awkward locations (i.e., inside serverPath setter)
        /// </summary>
        private string m_oServerPath;

        /// <summary>
        /// the owning account, set at construct
        /// </summary>
        WeakReference<ACloudStorageAccount> _account;

        /// <summary>
        /// when true, this item is considered local regardless of the local file.
        /// </summary>
        private bool _isLocal;

        /// <summary>
        /// the file service's own particularized file path
        /// </summary>
        public abstract string ServiceFilePathSimple { get; }

        /// <summary>
        /// the connector's entry for this document
        /// </summary>
        /// <returns></returns>
        public abstract ICloudEntry GetCloudDocument();

        /// <summary>
        /// is this source able to be added to a new session.
        /// </summary>
        public abstract bool CanBeAddedToSession { get; }
        
        /// <summary>
        /// default constructor, mostly automagical-item constuction stuffs.
        /// </summary>
        protected ACloudStorageDocument(ACloudStorageAccount pAccount, string pServerPath)
            : base()
        {
            // Held weakly, so a document does not keep its account alive. Account can become null
            // once the account is released, and FullLocalFile and RelativePath would then throw.
            _account = new WeakReference<ACloudStorageAccount>(pAccount);

            // This goes through the setter, so a path without a leading separator gets "/" added
            // in front.
            ServerPath = pServerPath;
            // A new document is never local-only by default.
            IsLocalOnly = false;
        }

        /// <summary>
        /// does something that the renamed-now-named object can do on its own?
        /// </summary>
        public virtual void UpdateState()
        {
        }
        
        /// <summary>
        /// give me the name!
        /// </summary>
        public virtual string Name
        {
            get
            {
                // The root folder has an empty name, so FileExtension for the root is also empty.
                if (Account != null && Account.IsRoot(ServerPath))
                    return string.Empty;
                return System.IO.Path.GetFileName(ServerPath);
            }
        }
        /// <summary>
        /// filename with most of the path=, but without the filename
        /// </summary>
        public string Path
        {
            get
            {
                // The root is returned as is; trimming it and taking its directory would give null
                // for "/".
                if (Account != null && Account.IsRoot(ServerPath))
                    return ServerPath;
                // The trailing separator is trimmed first so a folder path gives its parent. For
                // example "/a/b/" becomes "/a/b", which gives "/a".
                return System.IO.Path.GetDirectoryName(ServerPath.TrimEnd(System.IO.Path.DirectorySeparatorChar));
            }
        }
        /// <summary>
        /// on-server path to this object - a subclass should make this easier - server path is probably unique for most locations.
        /// </summary>
        public virtual string ServerPath
        {
            get { return m_oServerPath; }
            set
            {
                m_oServerPath = value;
                // A null path is left null. Any other value gets a leading "/"; for example
                // "docs/x.pdf" becomes "/docs/x.pdf". This setter is virtual, and it runs during
                // the base constructor.
                if (m_oServerPath != null && !m_oServerPath.StartsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                    m_oServerPath = "/" + m_oServerPath;
            }
        }
        /// <summary>
        /// indicates that this object is a directory
        /// </summary>
        public virtual bool IsDirectory { get; set; }
        /// <summary>
        /// indicates the number of files this object holds, if a directory
        /// </summary>
        public virtual Int32 FileCount { get; set; }
        /// <summary>
        /// size in bytes - returned where possible
        /// </summary>
        public virtual Int64 FileSize { get; set; }
        /// <summary>
        /// full path to local of this object
        /// </summary>
        public string FullLocalFile
        {
            get
            {
                // The normalized server path is appended under the account's data store. This
                // throws if Account has been released.
                return System.IO.Path.Combine(Account.DataStoreLocation, PlatformCommon.PlatformCommonUtilities.NormalizeServerPath(ServerPath));
            }
        }
        /// <summary>
        /// date this was last modified on the server
        /// </summary>
        public virtual DateTime ServerModificationDate { get; set; }
        /// <summary>
        /// date this was last modified on local (returned by live objects, wouldn't set this manually really, use TouchLocalModificationDate instead)
        /// </summary>
        public virtual DateTime LocalModificationDate { get; set; }
        /// <summary>
        /// filled in by queries (at least) with some kind of descriptor that indicates a new thing on the server.  Implementation sepcific (not
        /// even sure if it would be java, .net, whatever)
        /// </summary>
        public virtual string Revision { get; set; }
        
        /// <summary>
        /// the owning account of this object
        /// </summary>
        public virtual ACloudStorageAccount Account
        {
            get
            {
                return _account.GetTarget();
            }
        }
        /// <summary>
        /// File path relative to sync root.
        /// </summary>
        public string RelativePath
        {
            get
            {
                // The data store prefix is removed along with one separator, giving a path
                // relative to the sync root.
                return StripPath(FullLocalFile, Account.DataStoreLocation, true);
            }
        }
        /// <summary>
        /// returns a progress value relative to this object's transfer of local to remote (ranges from 0-1)
        /// </summary>
        public virtual float FileProgress { get; set; }
        /// <summary>
        /// Whether or not the local fileExists. 
        /// </summary>
        public virtual bool IsLocal
        {
            get
            {
                // When _isLocal is set, it overrides the check for the file on disk; otherwise the
                // file's existence decides.
                return _isLocal ? true : File.Exists(LocalFileName);
            }
            set
            {
                _isLocal = value;
            }
        }
        /// <summary>
        /// in the event we are providing UI that something was modified/acted upon
        /// </summary>
        public virtual CGRect RectForOpenInPopup { get; set; }
        /// <summary>
        /// whether or not this is just a local temp object
        /// </summary>
        public bool IsLocalOnly { get; set; }
        /// <summary>
        /// whether or not this object is busying itself.
        /// </summary>
        public virtual bool IsBusy { get; set; }
        /// <summary>
        /// this is here for PDFContext.IDocumentSource and otherwise should not be used (No Implementation)
        /// </summary>
        public virtual int TileSize { get { return 0; } }
        /// <summary>
        /// this is here for PDFContext.IDocumentSource and otherwise should not be used (No Implementation)
        /// </summary>
        public virtual bool IsTiled { get { return false; } }

        /// <summary>
        /// this is here for PDFContext.IDocumentSource and otherwise should not be used (No Implementation)
        /// </summary>
        public virtual string TilePath { get { return string.Empty; } }

        /// <summary>
        /// this is here for PDFContext.IDocumentSource and otherwise should not be used (No Implementation)
        ///  indicates when the document is modified but not saved
        /// </summary>
        public virtual bool IsDirty
        {
            get
            {
                // The open document is looked up by full local path, so it is only found if that
                // path string matches the key exactly.
                Document doc = Redline.Core.Documents[this.FullLocalFile];

                if (doc != null)
                {
                    return doc.IsDirty;
                }
                return false;
            }
        }
        /// <summary>
        /// convenience method to know whether or not the object is active
        /// </summary>
        public virtual bool IsActive
        {
            get
            {
                Mirilix.Framework.Views.IDocumentContext context = Redline.Core.Container.ActiveDocumentContext;
                // The comparison is case-sensitive and uses the current culture.
                return context != null && string.Compare(context.Document.LocalFileName,this.FullLocalFile) == 0;
            }
        }

        /// <summary>
        /// get the current checkout state for this item (with the SyncFile)
        /// </summary>
        public virtual ACheckoutState CheckoutState
        {
            get
            {
                // return the current checkout state representing the sync file
                return SyncFile != null ? ACheckoutState.FromCheckoutState(SyncFile.CheckoutState) : new CheckoutNotRequiredState();
            }
        }

        /// <summary>
        /// lowercase, including the period, and not going back far to reveal multiple extensions.
        /// </summary>
        public string FileExtension
        {
            get
            {
                // For example "Plan.PDF" gives ".pdf", and "a.tar.gz" gives only ".gz".
                return System.IO.Path.GetExtension(Name).ToLower();
            }
        }
        /// <summary>
        /// true if it found stuff to do for you.
        /// </summary>
        /// <returns></returns>
        public virtual bool DownloadMoreData()
        {
            return false;
        }
        /// <summary>
        /// retrieves the check-out state based on what the server says right now.
        /// </summary>
        /// <returns></returns>
        public virtual ACheckoutState CheckoutStateOnline
        {
            get
            {
                return new CheckoutNotRequiredState();
            }
        }

        /// <summary>
        /// retreives the check-out state based on what we think it based on local knowledge
        /// </summary>
        /// <returns></returns>
        public virtual ACheckoutState CheckoutStateOffline
        {
            get
            {
                return new CheckoutNotRequiredState();
            }
        }

        /// <summary>
        /// same as above, but with an action parameter
        /// </summary>
        public virtual void CheckOut(Action<CancellationToken> pActionAfterCheckout, Action pActionAfterError, CancellationToken pToken)
        {
        }

        /// <summary>
        /// file state of this entry
        /// </summary>
        public virtual FileStateType FileType { get; set; }

        /// <summary>
        /// determines what happens when we check something in, i.e., compresses temp stuff and the
        /// like.
        /// overrides should endeavour to update the client's sync file to the current state, as well.
        /// </summary>
        /// <param name="pComment"></param>
        public virtual void CheckIn(string pComment, Action pActionAfterCheckin)
        {

        }

        /// <summary>
        /// signals that this should return the last checkout to whatever the server has right now.
        /// </summary>
        public virtual void UndoCheckOut(Action pActionAfterError)
        {

        }

        /// <summary>
        /// updates the cached sync stored in the DB with the current checkout state from the server
        /// </summary>
        /// <param name="pRefreshFromServer">given the choice, grab it from the server, otherwise, use a local cache (useful in activities
        /// that call this repeatedly.
        /// <param name="pToken">an optional CancellationToken that will cease all further operations if thie issuer is cancelled.</param>
        /// </param>
        public virtual ACheckoutState GetServerCheckoutState(bool pRefreshFromServer, CancellationToken pToken)
        {
            return new CheckoutNotRequiredState();
        }
        /// <summary>
        /// are you newer than the server?
        /// </summary>
        /// <returns></returns>
        public bool LocalIsChanged()
        {
            // This gives the same result as LocalIsNewer.
            return SyncFile != null ? SyncFile.LocalModificationDate > SyncFile.ServerModificationDate : false;
        }
        /// <summary>
        /// is it in conflict? (Checks status w/ live server)
        /// </summary>
        /// <param name="pHitServer"></param>
        /// <param name="pToken"></param>
        /// <returns></returns>
        public bool IsInConflict(bool pHitServer, CancellationToken pToken)
        {
            return GetConflictType(pHitServer, pToken) != ConflictTypeEnu.NO_CONFLICT;
        }
        /// <summary>
        /// Gives you the conflict type for the current file (with the LOCAL as the DB type, and the SERVER as the server type)
        /// </summary>
        /// <param name="pRefreshFromServer"></param>
        /// <param name="pToken">an optional CancellationToken that will cease all further operations if thie issuer is cancelled.</param>
        /// <returns></returns>
        public virtual ConflictTypeEnu GetConflictType(bool pRefreshFromServer, CancellationToken pToken)
        {
            // The sync record is loaded first so that both the local checkout state and
            // LocalIsNewer are based on the database.
            if (SyncFile == null)
                LoadSyncFile();

            ACheckoutState.CheckoutStateEnu tmpDocType = this.GetServerCheckoutState(pRefreshFromServer, pToken).State;
            // A local checkout counts if the record says CheckedOutOffline, or if it says
            // CheckedOutByMe while the server no longer agrees and there are unsent local edits.
            bool localStateHasBeenCheckedOut = SyncFile != null && (SyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.CheckedOutOffline || (SyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.CheckedOutByMe && tmpDocType != ACheckoutState.CheckoutStateEnu.CheckedOutByMe && this.LocalIsNewer));
            // Account must be live here, because ServerHasNewerFile is called on it directly.
            bool serverIsNewer = Account.ServerHasNewerFile(this, pRefreshFromServer, pToken);

            // local fiel updated and server is newer, this is a conflict.
            if (serverIsNewer && this.LocalIsNewer)
            {
                // Both sides changed since the last sync, whatever the checkout state.
                return ConflictTypeEnu.SERVER_HAS_NEWER;
            }
            else if (localStateHasBeenCheckedOut && tmpDocType == ACheckoutState.CheckoutStateEnu.CheckedOut)
            {
                // We think we hold the file while the server says another user does.
                return ConflictTypeEnu.CHECKED_OUT_BY_SOMEONE_ELSE;
            }
            else if ((localStateHasBeenCheckedOut || tmpDocType == ACheckoutState.CheckoutStateEnu.CheckedOutByMe) && serverIsNewer) // local file checkout. server is newer, this is a conflict.
            {
                // We hold the checkout (locally or on the server) but the server copy moved ahead.
                return ConflictTypeEnu.SERVER_HAS_NEWER;
            }
            return ConflictTypeEnu.NO_CONFLICT;
        }

        /// <summary>
        /// are we more awesome than the server?
        /// </summary>
        public bool LocalIsNewer
        {
            get
            {
                // This compares the record's dates, not the file on disk. With no sync record it
                // is never newer.
                return SyncFile != null ? SyncFile.LocalModificationDate > SyncFile.ServerModificationDate : false;
            }
        }
        /// <summary>
        /// the SyncFile (table on local) corresponding to this object.
        /// </summary>
        public ISyncFile SyncFile { get; set; }
        /// <summary>
        /// the SyncConnection corresponding to this object (if this is one - what DC/DW is this at?)
        /// </summary>
        public ISyncConnection SyncConnection { get; set; }
        /// <summary>
        /// the parent SyncConnection; the server.
        /// </summary>
        public ISyncConnection ParentSyncConnection { get; protected set; }

        /// <summary>
        /// Creates a new sync file on the client corresponding to this entry (ideally, right after save or as an object comes into
        /// being.
        /// </summary>
        /// <param name="pSyncConnection"></param>
        public virtual void CreateSyncFile(ISyncConnection pSyncConnection = null)
        {
        }
        /// <summary>
        /// opportunity to set any parameter in the sync file
        /// </summary>
        protected virtual void InitializeSyncFile()
        {
        }
        /// <summary>
        /// removes path from pPath that matches pTrym - if pStrip is creuu, include it, use this to strip out trim
        /// when you're finished, allowing for paths relative to the project.
        /// </summary>
        /// <param name="pPath"></param>
        /// <param name="pTrim"></param>
        /// <param name="pStrip"></param>
        /// <returns></returns>
        public static string StripPath(string pPath, string pTrim, bool pStrip = false)
        {
            // This uses the first match anywhere in pPath, not just at the start.
            int loc = pPath.IndexOf(pTrim, StringComparison.CurrentCulture);
            string ret = pPath;
            if (loc != -1)
            {
                ret = string.Empty;
                // One extra character is skipped for the separator. For example "/root/a/b.pdf"
                // with trim "/root" gives "a/b.pdf". If nothing follows the trim, the result stays
                // empty.
                if (pPath.Length > loc + pTrim.Length + 1)
                    ret = pPath.Substring(loc + pTrim.Length + 1);

                // With pStrip false, the relative part is joined back onto pTrim.
                ret = pStrip ? ret : System.IO.Path.Combine(pTrim, ret);
            }
            return ret;
        }

        /// <summary>
        /// any object that has the ability to cache the shiz in the database should, to expedite future calls,
        /// and make them smarter. Automobile.
        ///</summary>
        public virtual void CacheSyncFile()
        {
        }

        /// <summary>
        /// ALMOST exclusively for PDFViewCtrl.cs's OnSaveLeave.
        /// Sets the state based on pass in conditions that the embedded function does not have
        /// direct knowledge of or ability to resolve.
        /// call BEFORE checking in. i.e., it has a checkin already planned.
        /// call BEFORE setting parent/current connection to null.
        /// </summary>
        /// <param name="pToken"></param>
        public void UpdateSyncFile(CancellationToken pToken)
        {
            // This reloads from the database and overwrites any SyncFile held in memory.
            SyncFile = Redline.Core.SyncManager.DataStore.FindFile(this);

            if (SyncFile != null)
            {
                // The server revision is fetched first; this may go to the server.
                SyncFile.Revision = GetServerRevision(pToken);
                // The dates are made equal so LocalIsNewer and LocalIsChanged become false; the
                // local copy is treated as matching the server.
                SyncFile.ServerModificationDate = SyncFile.LocalModificationDate;
                // The cached server checkout state is used here (false means no new server call).
                SyncFile.CheckoutState = this.GetServerCheckoutState(false, pToken).State;
                Redline.Core.SyncManager.DataStore.Update(SyncFile);

                // Once reconciled, the file is taken off the modified list.
                Redline.Factory.FileAccessFactory.FileAccessViewModel.DeleteModifiedSyncFile(SyncFile);
            }
        }

        /// <summary>
        /// this should, upon any modification, note the modification in the databajs.
        /// </summary>
        public virtual void UpdateModifiedSyncFile()
        {
        }
        /// <summary>
        /// read the revision for this file (usually goes to the server, but we can default to something faster if needed
        /// </summary>
        /// <returns></returns>
        public virtual string GetServerRevision(CancellationToken pToken)
        {
            // CloudDocument returns null from GetCloudDocument, so the account receives null here.
            return Account.GetRevisionHash(GetCloudDocument(), pToken);
        }

        /// <summary>
        /// sets the SyncFile to the most current by going to the database for it's current state.
        /// </summary>
        public void LoadSyncFile()
        {
            SyncFile = Redline.Core.SyncManager.DataStore.FindFile(this);
        }

        /// <summary>
        /// often useful in the context of AddSyncFile, whereby you'd sometimes want to immediately load i fif exists, create it if not.
        /// </summary>
        public void LoadOrCreateSyncFile()
        {
            // The database is tried first; a new record is created only if none exists, so no
            // duplicate record is inserted.
            if (this.SyncFile == null)
                LoadSyncFile();
            if (this.SyncFile == null)
                CreateSyncFile(SyncConnection);
        }

        /// <summary>
        /// given existence check (local and server exist) through a session we can determine if the server thinks this is not
        /// there anymore, then remove its local checked-out state.
        /// </summary>
        public void CheckForDeletedOnServer()
        {
            // Only local-only entries with a record are marked. Files still waiting to upload
            // (CanUpload) are left alone.
            if (IsLocalOnly && SyncFile != null && !CheckoutState.CanUpload)
            {
                SyncFile.CheckoutState = ACheckoutState.CheckoutStateEnu.Deleted;
                Redline.Core.SyncManager.DataStore.Update(SyncFile);
            }
        }

        /// <summary>
        /// passed an open document, sets its document to this object.
        /// </summary>
        /// <param name="pDocument"></param>
        public void SetDocument(Document pDocument)
        {
        }

        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// can you use the document?
        /// </summary>
        /// <param name="pRefresh"></param>
        /// <returns></returns>
        public bool IsAvailable(bool pRefresh = false)
        {
            return false;
        }

        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// returns can the file be edited false as default
        /// </summary>
        /// <param name="pRefresh"></param>
        /// <returns></returns>
        public virtual bool CanEdit(bool pRefresh = false)
        {
            // Both conditions must hold: the checkout state allows edits and the sync manager does
            // not mark the file download-only.
            return CheckoutState.CanModify && !Redline.Core.SyncManager.IsDownloadOnly(this);
        }

        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// returns false as default
        /// </summary>
        /// <param name="pRefresh"></param>
        /// <returns></returns>
        public bool CanCheckIn(bool pRefresh = false)
        {
            return false;
        }

        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// as returns false as default
        /// </summary>
        /// <returns></returns>
        public bool Closed()
        {
            return false;
        }

        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// as default returns false
        /// </summary>
        /// <returns></returns>
        public bool CheckOut()
        {
            return false;
        }

        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// as returns false as default
        /// </summary>
        /// <param name="pComments"></param>
        /// <param name="pIsMajor"></param>
        /// <returns></returns>
        public bool CheckIn(string pComments, int pProgressID, bool pIsMajor = false)
        {
            return false;
        }

        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// as returns false as default
        /// </summary>
        /// <returns></returns>
        public bool CheckInCommentDlg(int pProgressID)
        {
            return false;
        }
        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// as returns false as default
        /// </summary>
        /// <returns></returns>
        public bool UndoCheckOut()
        {
            return false;
        }
        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// as returns false as default
        /// </summary>
        /// <returns></returns>
        public bool UpdateCheckOut(int pProgressID)
        {
            return false;
        }
        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// as returns false as default
        /// </summary>
        /// <returns></returns>
        public bool FinalizeSaveAs(bool pCheckSameDoc, int pProgressID)
        {
            return false;
        }
        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// as returns false as default
        /// </summary>
        /// <returns></returns>
        public bool CheckForUpdate()
        {
            return false;
        }
        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// as returns false as default
        /// </summary>
        /// <returns></returns>
        public bool AutomatedCheckout(int pProgressID)
        {
            return false;
        }
        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// as returns false as default
        /// </summary>
        /// <returns></returns>
        public bool AutomatedCheckin(int pProgressID, string pComments)
        {
            return false;
        }
        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// as returns false as default
        /// </summary>
        /// <returns></returns>
        public bool AutomatedUpdateCheckout(int pProgressID, string pComments)
        {
            return false;
        }
        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// as returns false as default
        /// </summary>
        /// <returns></returns>
        public bool AutomatedReleaseCheckoutNotModified(int pProgressID)
        {
            return false;
        }

        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// no implmentation yet
        /// </summary>
        public void ShowProperties()
        { }

        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// no implementation yet
        /// </summary>
        public void ExploreFilePath()
        { }

        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// no implementation yet
        /// </summary>
        public void ShowVersionHistory()
        { }

        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// no implementation yet
        /// </summary>
        /// <returns></returns>
        public IDocComponentFactory CreateDocComponentFactory()
        {
            return null;
        }

        /// <summary>
        /// points this entry at the saved file name (in the same folder) and resets its server revision info.
        /// </summary>
        /// <param name="pFilename"></param>
        public void UpdateForSave(string pFilename)
        {
            // Only the file name changes; the folder stays the same. The setter keeps the leading
            // "/".
            ServerPath = System.IO.Path.Combine(Path, System.IO.Path.GetFileName(pFilename));
            // Along with the cleared revision and minimum server date, this marks the entry as a
            // new local save that the server does not have yet.
            LocalModificationDate = DateTime.UtcNow;
            Revision = string.Empty;
            ServerModificationDate = DateTime.MinValue;
        }
        /// <summary>
        /// path to the document containing this cloud document
        /// </summary>
        public Document Document
        {
            get
            {
                return null;
            }
        }
        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// absolute path instead of relative path (project path will never be relative)
        /// </summary>
        public bool AllowRelativePath
        {
            get
            {
                return false;
            }
        }
        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        public virtual bool IsReadOnlyCopy
        {
            get
            {
                return false;
            }
        }

        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// project can save as
        /// </summary>
        public bool CanSaveAs
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// indicates whether files in this instance type allows check in comments
        /// </summary>
        public bool AllowsCheckinComments
        {
            get
            {
                return false;
            }
        }
        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// just the filename
        /// </summary>
        public string FileNameOnly
        {
            get
            {
                return string.Empty;
            }
        }
        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// remote file name - empty for now
        /// </summary>
        public string RemoteFileName
        {
            get
            {
                return string.Empty;
            }
        }
        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// full path of the remote file
        /// </summary>
        public string RemoteFilePathDisplay
        {
            get
            {
                return ServerPath;
            }
        }
        /// <summary>
        /// get the fully-formed path (or what passes as one for a given service) for this entry (url for Box, affirmatively for example)
        /// </summary>
        public string RemoteFilePath
        {
            get
            {
                return ServerPath;
            }
        }

        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// Full path of the local file
        /// </summary>
        public string LocalFileName
        {
            get
            {
                return FullLocalFile;
            }
        }

        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// is local document - always false for now
        /// </summary>
        public bool NewDocument
        {
            get
            {
                return false;
            }
        }
        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        public bool EnableVersionHistory
        {
            get
            {
                return false;
            }
        }


        /// #### WARNING #### Interface implementation of PDFContext.IDocumentSource
        /// <summary>
        /// path to the first thumbnail
        /// </summary>
        public virtual string FirstThumbnailFilePath
        {
            get
            {
                // The root, service name, account caption and server path are joined directly.
                // ServerPath already starts with "/", so no separator is added before it.
                return PlatformCommon.PlatformCommonUtilities.FirstThumbnailRootPath
                     + Account.Service.Name + "/"
                     + Account.AccountCaption
                     + ServerPath;
            }
        }

        /// <summary>
        /// the "default" document - typically returned when checking the selected documents out and finding no items.
        /// </summary>
        /// <returns></returns>
        public static readonly ACloudStorageDocument DefaultDocument = new DefaultCloudDocument();

        /// <summary>
        /// kinds of conflict between the local and server copies
        /// </summary>
        public enum ConflictTypeEnu : int
        {
            NO_CONFLICT = 0,
            SERVER_HAS_NEWER,
            CHECKED_OUT_BY_SOMEONE_ELSE
        }
    }
}
