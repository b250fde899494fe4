using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Utilities.GUI;
using ValviDor.Model.Core.Interfaces.ApplicationModels;
using PlatformCommon;
using PlatformCommon.Input.Measurement;
using MeasureUnit = Mirilix.Types.Core.Measurements.MeasureUnit;

namespace ValviDor.ViewModel.Core.Measurements
{
    /// <summary>
    /// Asked when measuring on a page without a scale: the user picks a scale, or chooses to
    /// calibrate instead. Applying saves the scale in the pages of the range chosen, unless the
    /// user leaves it out of the pages (the note then says so); the range starts at the current
    /// page when the check is limited to it, and at all pages otherwise.
    /// </summary>
    public class ScaleNotSetViewModel : WindowViewModel
    {
        private readonly IDocumentContextModel _documentContextModel;
        private Scale _selectedScale;
        private bool _saveScaleInPage = true;

        public ScaleNotSetViewModel(Scale pScale, IDocumentContextModel pDocumentContextModel, bool pLimitedPages)
        {
            _selectedScale = pScale;
            _documentContextModel = pDocumentContextModel;

            CurrentPageRangeViewModel = new PageRangeViewModel(pDocumentContextModel == null ? 0 : pDocumentContextModel.PageCount);
            if (pDocumentContextModel != null && pDocumentContextModel.ActivePageModel != null)
            {
                CurrentPageRangeViewModel.CurrentPageIndex = pDocumentContextModel.ActivePageModel.Index;
            }
            CurrentPageRangeViewModel.RangeType = pLimitedPages ? PageRangeViewModel.RangeTypeEnum.Current : PageRangeViewModel.RangeTypeEnum.All;

            OkCommand = new RelayCommand(pArgs => ApplyScale());
            PerformCalibrate = new RelayCommand(pArgs => RequestCalibration());
        }

        public string Title => Resources.StrSetScaleNoEllipses;

        public Scale SelectedScale
        {
            get { return _selectedScale; }
            set
            {
                if (Equals(_selectedScale, value))
                {
                    return;
                }
                _selectedScale = value;
                OnPropertyChanged(nameof(SelectedScale));
            }
        }

        /// <summary>
        /// The units the scale picker offers; null lets it offer all of its own.
        /// </summary>
        public IEnumerable<MeasureUnit> BaseUnits => null;

        public IEnumerable<MeasureUnit> TargetUnits => null;

        public bool SaveScaleInPage
        {
            get { return _saveScaleInPage; }
            set
            {
                if (_saveScaleInPage == value)
                {
                    return;
                }
                _saveScaleInPage = value;
                OnPropertyChanged(nameof(SaveScaleInPage));
            }
        }

        public bool CanSaveScaleInPage => _documentContextModel != null;

        public string SetScaleNote => Resources.StrScaleNotSavedInPageNote;

        public PageRangeViewModel CurrentPageRangeViewModel { get; private set; }

        /// <summary>
        /// True once the user chose to calibrate rather than pick a scale.
        /// </summary>
        public bool CalibrationRequested { get; private set; }

        public ICommand OkCommand { get; private set; }

        public ICommand PerformCalibrate { get; private set; }

        /// <summary>
        /// Saves the scale in the pages chosen (when it is to be saved in them) and closes with
        /// OK; a range that is not valid keeps the dialog open.
        /// </summary>
        private void ApplyScale()
        {
            if (_saveScaleInPage && CanSaveScaleInPage)
            {
                if (!CurrentPageRangeViewModel.ComputePageRange())
                {
                    return;
                }
                foreach (int index in CurrentPageRangeViewModel.PageIndexList)
                {
                    _documentContextModel.GetPageModel(index).XScale = _selectedScale;
                }
            }
            Close(BBDialogResult.OK);
        }

        private void RequestCalibration()
        {
            CalibrationRequested = true;
            Close(BBDialogResult.Cancel);
        }
    }
}
