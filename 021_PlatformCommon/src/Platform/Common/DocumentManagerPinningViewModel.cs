/*
 * Drives a dialog that pins a set of cloud documents into a named category. The constructor takes
 * the documents and builds the category label list from the stored pinned categories, with the
 * default label first. The commands then act on that list and on the selected label. Pinning
 * creates the selected category if it is not stored yet, pins the documents, clears the document
 * list and raises SuccessfulPin. Deleting and creating categories keep the label list and the
 * stored categories in step, and report row changes through DeleteRow and UpdateRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Mirilix.Foundation.Core.FileAccess;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Util;
using PlatformCommon;

namespace Platform.Common
{
    public class DocumentManagerPinningViewModel : BaseViewModel
    {
        #region Properties

        #region Command Properties
        public ICommand PinToCategoryPressed { get; private set; }
        public ICommand DismissDialogPressed { get; private set; }
        public ICommand DeleteCategoryPressed { get; private set; }
        public ICommand CreateCategoryPressed { get; private set; }
        #endregion

        #region Event Handlers
        /// <summary>
        /// DeleteCategory raises this with one index path in section 0 whose row is the removed
        /// label's former index.
        /// </summary>
        public event DocumentManagerViewModel.RowsChangedEventHandler DeleteRow;
        /// <summary>
        /// DeleteCategory raises this with row 0 when the deleted label was selected and the first
        /// remaining label becomes the selection.
        /// </summary>
        public event DocumentManagerViewModel.RowsChangedEventHandler UpdateRow;
        /// <summary>
        /// Raised after a pin succeeds and before DismissDialog runs; it is not raised when pinning
        /// throws.
        /// </summary>
        public event AlertSuccessPrompt SuccessfulPin;
        #endregion

        #region Get/Set
        /// <summary>
        /// Documents to pin. The constructor keeps the caller's own list, or an empty list for
        /// null, and PinToCategory clears it after pinning, so the caller sees its list emptied.
        /// </summary>
        public List<ACloudStorageDocument> TargetDocuments { get; private set; }

        public string CreateNewCategoryLabel { get; private set; }
        /// <summary>
        /// Category that PinToCategory pins into, starting as the default label. DeleteCategory
        /// changes it by writing the field without a notification, and CreateCategory changes it
        /// through this setter.
        /// </summary>
        public string SelectedCategoryLabel
        {
            get{ return _selectedCategoryLabel; }
            set
            {
                _selectedCategoryLabel = value;
                NotifyPropertyChanged("SelectedCategoryLabel");
            }
        }

        public List<string> AvailableCategoryLabels
        {
            get { return _availableCategoryLabels; }
            private set
            {
                _availableCategoryLabels = value;
                NotifyPropertyChanged("AvailableCategoryLabels");
            }
        }

        #endregion
        #endregion

        #region Constants

        /// <summary>
        /// Label of the default category, read from resources on each access.
        /// GetAvailableCategories places it at index 0 of the list it builds.
        /// </summary>
        public string DefaultCategoryString { get { return Mirilix.Apple.Resources.Resources.Pinned; } }

        #endregion

        #region Members

        private readonly IFileAccessViewModel _fileAccessViewModel;

        private string _selectedCategoryLabel;
        private List<string> _availableCategoryLabels;

        /// <summary>
        /// Runs after every pin attempt, from PinToCategory's finally block, whether pinning
        /// succeeded or threw.
        /// </summary>
        private Action _pinningCompletionAction;

        #endregion

        #region Init

        public DocumentManagerPinningViewModel(IFileAccessViewModel pFileAccessViewModel, List<ACloudStorageDocument> pDocuments, Action pComplete)
        {
            _fileAccessViewModel = pFileAccessViewModel;
            _pinningCompletionAction = pComplete;
            // The selection is written to the field before the label list is built, so the default
            // starts selected without raising a change notification.
            _selectedCategoryLabel = DefaultCategoryString;

            TargetDocuments = pDocuments ?? new List<ACloudStorageDocument>();
            AvailableCategoryLabels = GetAvailableCategories();

            // Commands are created last, so the command properties are null until this call.
            SetupCommands();
        }

        #endregion

        #region Methods
        private void SetupCommands()
        {
            PinToCategoryPressed = new RelayCommand(PinToCategory, this);
            DismissDialogPressed = new RelayCommand(DismissDialog, this);
            DeleteCategoryPressed = new RelayCommand(DeleteCategory, this);
            CreateCategoryPressed = new RelayCommand(CreateCategory, this);
        }

        /// <summary>
        /// Does nothing unless a subclass overrides it; PinToCategory calls it only after a
        /// successful pin.
        /// </summary>
        protected virtual void DismissDialog(object pObject)
        {

        }

        private void PinToCategory(object pObject)
        {
            try
            {

                // The category is created only when no stored category has the selected name, so a
                // label that exists only in the list, such as the added default, gets stored
                // before pinning.
                if (_fileAccessViewModel.GetPinnedCategories().All(c => c.Name != _selectedCategoryLabel))
                {
                    _fileAccessViewModel.CreateCategory(_selectedCategoryLabel);
                }

                _fileAccessViewModel.Pin(TargetDocuments, _selectedCategoryLabel);

                // This also empties the list the caller passed to the constructor, because it is
                // the same object, unless null was passed.
                TargetDocuments.Clear();

                SuccessfulPin?.Invoke();    

                DismissDialog(pObject);
            }
            catch (Exception exception)
            {
                // A failure is reported and swallowed. SuccessfulPin and DismissDialog are
                // skipped, but the completion action still runs.
                PDFUtil.Report.Err(exception);
            }
            finally
            {
                _pinningCompletionAction.Invoke();
            }
        }

        private void DeleteCategory(object pObject)
        {
            // Anything that is not a boxed int, including null, gives no value, and the method
            // returns without changes.
            var index = pObject as int?;
            if(!index.HasValue)
            {
                return;
            }

            //remove category at given index
            var label = AvailableCategoryLabels[index.Value];
            // The stored category is looked up by name, since GetAvailableCategories can move the
            // default to the front, so the indexes may differ.
            var category = _fileAccessViewModel.GetPinnedCategories().FirstOrDefault(c => c.Name == label);
            if (category != null)
            {
                _fileAccessViewModel.RemoveItem(category, RecentFileAction.DeleteItem);
            }
            // The label leaves the list even when no stored category matched its name, as with a
            // default label that GetAvailableCategories added.
            _availableCategoryLabels.RemoveAt(index.Value);
            DeleteRow(new List<IndexPath> { new IndexPath(0, index.Value)});

            //categorey with deleted label was selected item, reset selection to default category
            if(label == SelectedCategoryLabel)
            {
                // The selection moves to the first remaining label through the field, so only
                // UpdateRow for row 0 is raised and no SelectedCategoryLabel notification. With an
                // empty list the default label is selected even though it is not in the list.
                if (AvailableCategoryLabels.Count > 0)
                {
                    _selectedCategoryLabel = AvailableCategoryLabels[0];
                    UpdateRow?.Invoke(new List<IndexPath>{new IndexPath(0, 0)});
                }
                else
                {
                    _selectedCategoryLabel = DefaultCategoryString;
                }
            }
        }

        private void CreateCategory(object pCategoryName)
        {
            // Null, non-string values and names already in the list are ignored, and nothing is
            // stored for them.
            var categoryName = pCategoryName as string;
            if (categoryName == null || AvailableCategoryLabels.Contains(categoryName))
            {
                return;
            }
            // The label list changes only when the store reports the category was created.
            if(_fileAccessViewModel.CreateCategory(categoryName))
            {
                // When the default category is stored, the new name is appended. With D as the
                // default label, [D, Work] becomes [D, Work, Home].
                if (_fileAccessViewModel.GetPinnedCategories().Select(f => f.Name).Contains(DefaultCategoryString))
                {
                    AvailableCategoryLabels.Add(categoryName);
                }
                else
                {
                    AvailableCategoryLabels.Insert(AvailableCategoryLabels.Count - 1, categoryName);
                }
                // This goes through the property setter, so the new name is selected with a change
                // notification.
                SelectedCategoryLabel = categoryName;
            }
        }

        /// <summary>
        /// Builds the label list from the stored categories in stored order and moves or adds the
        /// default label to index 0. With D as the default label, stored [Work, D, Home] gives [D,
        /// Work, Home], and no stored categories gives [D].
        /// </summary>
        private List<string> GetAvailableCategories()
        {
            var categories = _fileAccessViewModel.GetPinnedCategories().Count > 0 ? _fileAccessViewModel.GetPinnedCategories().Select(c => c.Name).ToList() : new List<string>();

            if (!categories.Contains(DefaultCategoryString))
            {
                categories.Insert(0,DefaultCategoryString);
            }
            else if (categories[0] != DefaultCategoryString)
            {
                categories.Remove(DefaultCategoryString);
                categories.Insert(0, DefaultCategoryString);
            }

            return categories;
        }
        #endregion

        /// <summary>
        /// Signature of SuccessfulPin: it takes no arguments and returns nothing.
        /// </summary>
        public delegate void AlertSuccessPrompt();
    }
}
