using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.ViewModels;
using Mirilix.Core.Utilities;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Resources = Mirilix.Apple.Resources.Resources;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Pages through the captures (file attachments) of one markup: the current one, the
    /// commands that move between them, export one or all, delete the current one, rename it,
    /// and add new ones from the camera or from files.
    /// </summary>
    public class CaptureViewerViewModel : BaseViewModel
    {
        /// <summary>
        /// The photo and video files a capture can be added from.
        /// </summary>
        public static readonly List<string> SUPPORTED_EXTENSIONS = new List<string> { ".jpg", ".jpeg", ".png", ".mp4", ".mov" };

        #region Members
        private readonly CaptureViewModel m_oCaptureViewModel;
        private readonly AnnotationMarkup m_oMarkup;
        private readonly Func<string, List<string>, string, string, SaveDialogResult> m_fGetSaveFileLocation;
        private readonly Func<string, SaveDialogResult> m_fGetSaveFolderLocation;
        private readonly IBatchAnnotationManager m_oBatchAnnotationManager;
        private int m_iCurrentAttachmentIndex;
        private string m_sCurrentName;
        #endregion

        #region Constructors
        public CaptureViewerViewModel(CaptureViewModel pCaptureViewModel, AnnotationMarkup pMarkup,
                                      Func<string, List<string>, string, string, SaveDialogResult> pGetSaveFileLocation,
                                      Func<string, SaveDialogResult> pGetSaveFolderLocation,
                                      IBatchAnnotationManager pBatchAnnotationManager)
        {
            m_oCaptureViewModel = pCaptureViewModel;
            m_oMarkup = pMarkup;
            m_fGetSaveFileLocation = pGetSaveFileLocation;
            m_fGetSaveFolderLocation = pGetSaveFolderLocation;
            m_oBatchAnnotationManager = pBatchAnnotationManager;

            NextPhotoCommand = new RelayCommand(obj => CurrentAttachmentIndex++, obj => CurrentAttachmentIndex < CaptureAttachmentList.Count - 1, this);
            PreviousPhotoCommand = new RelayCommand(obj => CurrentAttachmentIndex--, obj => CurrentAttachmentIndex > 0, this);
            DeleteCaptureCommand = new RelayCommand(DeleteCapture, obj => HasCurrent, this);
            ExportCaptureCommand = new RelayCommand(ExportCapture, obj => HasCurrent, this);
            ExportAllCaptureCommand = new RelayCommand(ExportAllCaptures, obj => CaptureAttachmentList.Count > 0, this);
            AddCaptureFromCameraCommand = new RelayCommand(obj => m_oCaptureViewModel.PresentCaptureFromCameraViewCommand.Execute(null),
                                                           obj => m_oCaptureViewModel.PresentCaptureFromCameraViewCommand.CanExecute(null), this);
            AddCaptureFromFileCommand = new AsyncCommand(AddCaptureFromFile, this);
            // the current capture's name, as each change told leaves it, for an undo or redo step to keep it current
            Action remember = () => m_sCurrentName = HasCurrent ? CaptureAttachmentList[m_iCurrentAttachmentIndex].Name : null;
            PropertyChanged += (s, e) => remember();
            remember();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The markup's captures, in the order they were added.
        /// </summary>
        public List<FileAttachment> CaptureAttachmentList
        {
            get { return m_oMarkup.Attachments; }
        }

        public int CurrentAttachmentIndex
        {
            get { return m_iCurrentAttachmentIndex; }
            set
            {
                m_iCurrentAttachmentIndex = Math.Max(0, Math.Min(value, CaptureAttachmentList.Count - 1));
                NotifyPropertyChanged(nameof(CurrentAttachmentIndex));
            }
        }

        public ICommand NextPhotoCommand { get; private set; }
        public ICommand PreviousPhotoCommand { get; private set; }
        public ICommand DeleteCaptureCommand { get; private set; }
        public ICommand ExportCaptureCommand { get; private set; }
        public ICommand ExportAllCaptureCommand { get; private set; }
        public ICommand AddCaptureFromCameraCommand { get; private set; }

        /// <summary>
        /// Asks for files and attaches them; the parameter is the ProgressDialogViewModel that
        /// shows the progress and whose cancel stops the work.
        /// </summary>
        public IAsyncCommand AddCaptureFromFileCommand { get; private set; }

        private bool HasCurrent
        {
            get { return CaptureAttachmentList.Count > 0; }
        }
        #endregion

        #region Undo and redo
        /// <summary>
        /// Follows (or stops following) the undo and redo steps, which the annotations rebuilt
        /// after them tell of, as the other views do; the viewer follows them while it is shown.
        /// </summary>
        public void FollowUndoRedo(bool pFollow)
        {
            PlatformCommon.PlatformRedlineBase.Platform.OnAnnotationsRebuild -= HandleAnnotationsRebuild;
            if (pFollow)
                PlatformCommon.PlatformRedlineBase.Platform.OnAnnotationsRebuild += HandleAnnotationsRebuild;
        }

        /// <summary>
        /// A step may have changed the markup's captures in place: the current capture is kept
        /// where it still is (by its name, at its own place first), else the nearest, and the change is told.
        /// </summary>
        private void HandleAnnotationsRebuild(Document pDocument, string pText)
        {
            if (pDocument != m_oMarkup.Document)
                return;
            int kept = m_iCurrentAttachmentIndex < CaptureAttachmentList.Count && CaptureAttachmentList[m_iCurrentAttachmentIndex].Name == m_sCurrentName
                ? m_iCurrentAttachmentIndex : CaptureAttachmentList.FindIndex(a => a.Name == m_sCurrentName);
            m_iCurrentAttachmentIndex = Math.Max(0, Math.Min(kept >= 0 ? kept : m_iCurrentAttachmentIndex, CaptureAttachmentList.Count - 1));
            NotifyPropertyChanged(nameof(CaptureAttachmentList));
        }
        #endregion

        #region Rename
        public bool CanRenameCapture()
        {
            return HasCurrent;
        }

        /// <summary>
        /// Renames the current capture, keeping its extension when the new name has none. A name
        /// that is blank, holds characters a file name cannot, or is another capture's name is
        /// refused through pShowError.
        /// </summary>
        public bool RenameCapture(string pNewName, Action<string> pShowError)
        {
            if (!HasCurrent)
                return false;
            string name = (pNewName ?? string.Empty).Trim();
            FileAttachment current = CaptureAttachmentList[CurrentAttachmentIndex];
            if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                pShowError?.Invoke(Resources.StrInvalidName);
                return false;
            }
            if (!Path.HasExtension(name))
                name += Path.GetExtension(current.Name);
            if (name == current.Name)
                return true;
            if (CaptureAttachmentList.Exists(a => a != current && string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                pShowError?.Invoke(string.Format(Resources.XAlreadyExists, name));
                return false;
            }
            Document doc = m_oMarkup.Document;
            m_oBatchAnnotationManager.Begin(doc, Resources.StrCapture);
            try
            {
                CaptureAttachmentList[CurrentAttachmentIndex] = new FileAttachment(name, current.Data);
            }
            finally
            {
                m_oBatchAnnotationManager.End(doc);
            }
            NotifyPropertyChanged(nameof(CaptureAttachmentList));
            return true;
        }
        #endregion

        #region Implementation
        private void DeleteCapture(object pObject)
        {
            if (!HasCurrent)
                return;
            Document doc = m_oMarkup.Document;
            m_oBatchAnnotationManager.Begin(doc, Resources.StrCapture);
            try
            {
                CaptureAttachmentList.RemoveAt(CurrentAttachmentIndex);
            }
            finally
            {
                m_oBatchAnnotationManager.End(doc);
            }
            CurrentAttachmentIndex = m_iCurrentAttachmentIndex;
            NotifyPropertyChanged(nameof(CaptureAttachmentList));
        }

        private void ExportCapture(object pObject)
        {
            if (!HasCurrent)
                return;
            FileAttachment current = CaptureAttachmentList[CurrentAttachmentIndex];
            string extension = Path.GetExtension(current.Name);
            SaveDialogResult result = m_fGetSaveFileLocation(current.Name, new List<string> { extension }, null, Resources.StrExportCaptureMedia);
            if (result != null && result.OK)
                current.ExtractFileTo(result.FileName);
        }

        private void ExportAllCaptures(object pObject)
        {
            SaveDialogResult result = m_fGetSaveFolderLocation(Resources.StrExportCaptureMedia);
            if (result == null || !result.OK)
                return;
            foreach (FileAttachment attachment in CaptureAttachmentList)
                attachment.ExtractFileTo(Path.Combine(result.FileName, attachment.Name));
        }

        private async Task AddCaptureFromFile(object pProgressViewModel)
        {
            var progress = pProgressViewModel as ProgressDialogViewModel;
            OpenDialogResult open = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetSaveOpenUtilities().GetFilesToOpen(SUPPORTED_EXTENSIONS, null, true);
            if (open == null || !open.OK)
            {
                if (progress != null)
                    progress.Finished = true;
                return;
            }
            var cancelTokenSource = new CancellationTokenSource();
            if (progress != null)
            {
                progress.CancelPressedProgressDialogCommand = new RelayCommand(obj =>
                {
                    cancelTokenSource.Cancel();
                    progress.UserCancelled = true;
                }, this);
            }
            await CaptureSupport.AttachMediaFromFilesToMarkup(m_oMarkup, open.FilePaths, Mirilix.PDF.APreferences.Keg.CaptureImageResolution, m_oBatchAnnotationManager,
                                                              cancelTokenSource.Token,
                                                              pProgress => { if (progress != null) progress.Increment = pProgress; },
                                                              () => { if (progress != null) progress.Finished = true; });
            NotifyPropertyChanged(nameof(CaptureAttachmentList));
        }
        #endregion
    }
}
