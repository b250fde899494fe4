using System;
using System.ComponentModel;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Mirilix.Framework.Util;
using Mirilix.PDF;
using Mirilix.PDF.PDFGraphics.Cleanse.ReduceFileSize;
using Redline = Mirilix.Framework.Redline;

namespace PlatformCommon
{
    /// <summary>
    /// Shows the progress of reducing return to the user.
    /// </summary>
    public class ReduceFileSizeReductionViewModel : BaseViewModel, IReduceFileSizeProgressViewModel
    {
        private readonly int REDUCE_ID = UniqueID.Get();

        private float _pageFactor;
        private string _type;
        private double _progress;
        private bool _success;
        private bool _userCancel;

        /// <summary>
        /// Initializes a ReduceFileSizeReduction view model.
        /// </summary>
        /// <param name="pData">Core data class instance.</param>
        /// <param name="pDialogService">Dialog Service used to present dialogs.</param>
        public ReduceFileSizeReductionViewModel(ReduceFileSizeData pData, IReduceFileSizeDialogService pDialogService)
        {
            Data = pData;
            DialogService = pDialogService;
            Type = Resources.StrReducing;

            CancelPressedCommand = new RelayCommand(CancelPressedCommandExecute, this);
            // Unlike the analyze dialog, this does not scale by page count. Page-load progress
            // therefore rises by 0.5 per page, and Progress is not capped at 1.
            _pageFactor = 1f;

            Bind();
            Run();
        }

        /// <summary>
        /// Reference to the dialog service to present dialogs.
        /// </summary>
        public IReduceFileSizeDialogService DialogService { get; private set; }

        /// <summary>
        /// Gets the core state of the Reduce File Size feature.
        /// </summary>
        public ReduceFileSizeData Data { get; private set; }

        /// <summary>
        /// Gets the command executed when Cancel pressed.
        /// </summary>
        public ICommand CancelPressedCommand { get; private set; }

        /// <summary>
        /// This is the title of this dialog.
        /// </summary>
        public string Title
        {
            get { return Resources.StrFeatureReduceFileSize; }
        }

        /// <summary>
        /// Gets the type of progress to show the user.
        /// </summary>
        public string Type
        {
            get
            {
                return _type;
            }
            private set
            {
                _type = value;
                NotifyPropertyChanged("Type");
            }
        }

        /// <summary>
        /// Gets or sets the value of progress.
        /// </summary>
        public double Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                NotifyPropertyChanged("Progress");
            }
        }

        /// <summary>
        /// Gets or sets if the operation was a success.  If cancelled by the user this will be false.
        /// </summary>
        public bool Success
        {
            get { return _success; }
            set
            {
                _success = value;
                NotifyPropertyChanged("Success");
            }
        }

        /// <summary>
        /// Finish optimization and close dialog.
        /// </summary>
        public void Finish()
        {
            // Unbinding and the save run on the main thread. The PDF/A save uses the canvas
            // progress id, so its events do not match REDUCE_ID.
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                Unbind();
                if (!Success)
                    _userCancel = true;
                else
                    Data.Document.SaveAsPDFA(Data.FileName, Document.SaveTypeEnum.eReduceFileSize, AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas.ProgressID);
            }, false);

            // Dismissing the dialog and presenting results follow the main-thread invoke and
            // happen even when the reduction did not succeed.
            DialogService.DismissReductionDialog();
            DialogService.PresentResultsDialog(Data);
        }

        /// <summary>
        /// Binds to necessary core redline events.
        /// </summary>
        public void Bind()
        {
            Redline.Core.Documents.OnProgressLoad += Documents_OnProgressLoad;
            Redline.Core.Documents.OnProgressDoc += Documents_OnProgressDoc;
        }

        /// <summary>
        /// Unbinds from core redline events.
        /// </summary>
        public void Unbind()
        {
            Redline.Core.Documents.OnProgressLoad -= Documents_OnProgressLoad;
            Redline.Core.Documents.OnProgressDoc -= Documents_OnProgressDoc;
        }

        /// <summary>
        /// Recieve event invocation on a page loaded.
        /// </summary>
        /// <param name="pPage">Page.</param>
        /// <param name="pProgress">Progress of load.</param>
        /// <param name="pProgressID">Identifier for this operation.</param>
        private void Documents_OnProgressLoad(Page pPage, float pProgress, int pProgressID)
        {
            if (pProgressID == REDUCE_ID)
            {
                // Load progress adds 0.5 for each page step on top of the 0.5 base.
                Progress = 0.5f + ((pProgress + pPage.Index + 1) * 0.5f * _pageFactor);
            }
        }

        /// <summary>
        /// Recieve page save progress invocation.
        /// </summary>
        /// <param name="pDoc">Document.</param>
        /// <param name="pProgress">Progress of save.</param>
        /// <param name="pProgressID">Identifier for this operation.</param>
        private void Documents_OnProgressDoc(Document pDoc, float pProgress, int pProgressID)
        {
            if (pProgressID == REDUCE_ID)
            {
                Progress = pProgress * _pageFactor;
            }
        }

        /// <summary>
        /// Runs the optimization process to be shown to the user.
        /// </summary>
        private void Run()
        {
            Task.Factory.StartNew(() =>
            {
                // The flag is passed by ref so a cancel can be observed while Apply runs.
                Data.Apply(ref _userCancel, REDUCE_ID);
                if (!_userCancel)
                {
                    Success = true;
                    Progress = 1;
                    Finish();
                }
            });

            Task.Factory.StartNew(() =>
            {
                int count = 0;
                var builder = new StringBuilder(Type);

                // Label animation as in the analyze dialog. The loop ends on success or cancel.
                while (!Success && !_userCancel)
                {
                    if (count > 3)
                        count = 0;

                    for (int i = 0; i < count; i++)
                        builder.Append(".");

                    count++;
                    Type = builder.ToString();
                    builder.Replace(".", String.Empty);
                    System.Threading.Thread.Sleep(750);
                }
            });
        }

        /// <summary>
        /// Execute cancel command.
        /// </summary>
        /// <param name="pCallback">Callack.</param>
        private void CancelPressedCommandExecute(object pCallback)
        {
            // The flag is set before dismissing so Apply and the animation loop stop. Results are
            // not presented on cancel.
            _userCancel = true;
            Success = false;
            Unbind();
            DialogService.DismissReductionDialog();
        }

        #region Events

        /// <summary>
        /// Such that subscribers may bind to CommandManager's event.
        /// </summary>
        event PropertyChangedEventHandler IReduceFileSizeProgressViewModel.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }
        #endregion
    }
}
