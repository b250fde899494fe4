using System;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Apple.Resources;
using Mirilix.PDF.PDFGraphics.Cleanse.ReduceFileSize;

namespace PlatformCommon
{
    /// <summary>
    /// View model for file size reduction presets.
    /// </summary>
    public class ReduceFileSizeOptionsViewModel : BaseViewModel
    {
        private string _detail;
        private string _current;
        private string _estimated;
        private int _optionIndex;

        /// <summary>
        /// Initializes a ReduceFileSizeOptions view model.
        /// </summary>
        /// <param name="pData">Core data class instance.</param>
        /// <param name="pDialogService">Dialog Service used to present dialogs.</param>
        public ReduceFileSizeOptionsViewModel(ReduceFileSizeData pData, IReduceFileSizeDialogService pDialogService)
        {
            Data = pData;
            DialogService = pDialogService;

            OkPressedCommand = new RelayCommand(OkPressedCommandExecute, this);
            // Preset 2 is shown first. Its text carries the recommended note. Data's preset is not
            // set here, only through OptionIndex.
            SetDialogValues(2);
        }

        /// <summary>
        /// Reference to the dialog service to present dialogs.
        /// </summary>
        public IReduceFileSizeDialogService DialogService { get; private set; }

        /// <summary>
        /// Gets the core state of the Reduce File Size feature.
        /// </summary>
        public ReduceFileSizeData Data { get; private set; }

        public string Detail
        {
            get { return _detail; }
            private set
            {
                _detail = value;
                NotifyPropertyChanged("Detail");
            }
        }

        public string Current
        {
            get { return _current; }
            private set
            {
                _current = value;
                NotifyPropertyChanged("Current");
            }
        }

        public string Estimated
        {
            get { return _estimated; }
            private set
            {
                _estimated = value;
                NotifyPropertyChanged("Estimated");
            }
        }

        public int OptionIndex
        {
            get { return _optionIndex; }
            set
            {
                _optionIndex = value;
                // Applying a new preset invalidates the earlier reduced counts, so they are reset
                // before the estimates are reformatted.
                Data.ReduceFSOpt = ReduceFileSizeOptions.GetPreset(_optionIndex);
                Data.ResetReducedCounts();

                SetDialogValues(_optionIndex);
                NotifyPropertyChanged("OptionIndex");
            }
        }

        /// <summary>
        /// Gets the command executed when OK pressed.
        /// </summary>
        public ICommand OkPressedCommand { get; private set; }

        /// <summary>
        /// Gets the current file size.
        /// </summary>
        public long OriginalSize
        {
            get { return Data.FileSize; }
        }

        /// <summary>
        /// Gets the optimized file size.
        /// </summary>
        public long EstimatedSize
        {
            get { return Data.FileSizeReduced; }
        }

        private void SetDialogValues(int index)
        {
            // Indexes 0 to 4 have text. Any other index leaves Detail unchanged but still
            // refreshes the sizes.
            switch (index)
            {
                case 0:
                    Detail = Resources.StrReduceFileSizeDialog0;
                    break;
                case 1:
                    Detail = Resources.StrReduceFileSizeDialog1;
                    break;
                case 2:
                    Detail = Resources.StrReduceFileSizeDialog2 + "\n" + Resources.StrRecommendedParen;
                    break;
                case 3:
                    Detail = Resources.StrReduceFileSizeDialog3 + "\n" + Resources.StrResolutionMaySuffer;
                    break;
                case 4:
                    Detail = Resources.StrReduceFileSizeDialog4 + "\n" + Resources.StrDifficultToRead;
                    break;
                default:
                    break;
            }

            Current = FormatCurrentFileSize();
            Estimated = FormatEstimatedFileSize();
        }

        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <param name="pObject">Object passed.</param>
        private void OkPressedCommandExecute(object pObject)
        {
            DialogService.PresentSaveAsDialog(Data, SavePanelComplete);
        }

        /// <summary>
        /// Executed when the save panel is closed.
        /// </summary>
        /// <param name="result">Result of the save panel.</param>
        /// <param name="pFileName">Chosen file name.</param>
        public void SavePanelComplete(nint result, string pFileName)
        {
            // Proceeds only when the panel returned 1 with a file name. Any other result ends the
            // flow without reducing.
            if (result == 1 && pFileName != null)
            {
                Data.SetFileName(pFileName, String.Empty, String.Empty);
                DialogService.PresentReductionDialog(Data);
            }
        }

        /// <summary>
        /// Gets the formatted version of the current file size
        /// </summary>
        /// <returns>Returns a formatted version of the current file size</returns>
        public string FormatCurrentFileSize()
        {
            // A negative size means the size is unknown, for example a document that has not been
            // saved.
            string sizeFormatted = (Data.FileSize < 0) ? Resources.StrUnknown : FormatSizeOfBytes(Data.FileSize, false, true);
            StringBuilder detail = new StringBuilder();
            detail.AppendFormat(Resources.StrCurrentFileSizeTemplate, sizeFormatted);
            return detail.ToString();
        }

        /// <summary>
        /// Gets the formatted version of the estimated file size
        /// </summary>
        /// <returns>Returns a formatted version of the estimated file size</returns>
        public string FormatEstimatedFileSize()
        {
            string sizeFormatted;
            float percent;

            // With an unknown size the user is asked to save, and the reduction is shown as 0%.
            if (Data.FileSize < 0)
            {
                sizeFormatted = Resources.StrPleaseSave;
                percent = 0;
            }
            else
            {
                sizeFormatted = FormatSizeOfBytes(Data.FileSizeReduced, false, true);
                percent = Data.PercentTotal;
            }
            StringBuilder detail = new StringBuilder();
            detail.Append(Resources.StrEstimatedColon + " " + sizeFormatted);
            detail.AppendFormat(" " + Resources.StrReductionFormat, FormatPercent(percent));
            return detail.ToString();
        }

        /// <summary>
        /// Formats the size of bytes into an easily read format.
        /// </summary>
        /// <param name="pSize">The size of the object.</param>
        /// <param name="pBytesOnly">Whether or not the the UI should only return size as bytes.</param>
        /// <param name="pEstimate">Whether or not the the information is an estimate.</param>
        /// <returns>Returns a formatted version of the file size</returns>
        public static string FormatSizeOfBytes(long pSize, bool pBytesOnly = false, bool pEstimate = false)
        {
            StringBuilder detail = new StringBuilder();
            // Zero or negative sizes yield an empty string.
            if (pSize > 0)
            {
                if (!pBytesOnly)
                {
                    // Thresholds are strict. Exactly 1 MB still shows as 1,024.00 KB.
                    if (pSize > 1024 * 1024 * 1024)
                        detail.AppendFormat("{0:N} GB", pSize / (1024.0 * 1024 * 1024));
                    else if (pSize > 1024 * 1024)
                        detail.AppendFormat("{0:N} MB", pSize / (1024.0 * 1024));
                    else
                        detail.AppendFormat("{0:N} KB", pSize / 1024.0);
                }
                else
                {
                    if (pEstimate)
                        detail.AppendFormat("{0:0,0} Bytes", (int)(Math.Round(pSize / 1000f) * 1000.0));
                    else
                        detail.AppendFormat("{0:0,0} Bytes", pSize);
                }
            }
            return detail.ToString();
        }

        /// <summary>
        /// Formats the percent value.
        /// </summary>
        /// <param name="pPercent">The percent.</param>
        /// <returns>Returns a formatted percent value.</returns>
        public static string FormatPercent(float pPercent)
        {
            StringBuilder detail = new StringBuilder();
            // Rounded to a whole number. For example, 37.6 shows as 38%.
            detail.AppendFormat("{0:D}%", (int)Math.Round(pPercent));
            return detail.ToString();
        }
    }
}
