/*
 * Runs the headers-and-footers dialog by building child view models for template text, margins,
 * font, saved settings and a page preview around one IHeaderFooterManager. The manager's
 * CurrentItem is the shared state they all edit. Init attaches a PropertyChanged handler to each
 * child; the handler copies the changed value into CurrentItem, marks the settings dirty and hands
 * CurrentItem to the preview. Updates going the other way, from the manager into the children, set
 * _ignorePropertyChangedEvents for their duration so those handlers do not write the values
 * straight back. The apply and delete commands run HeaderFooterSupport over DocItemList, with
 * progress and cancellation routed through ProgressViewModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Linq;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Application;
using Mirilix.Core.Framework;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Strings = Mirilix.Apple.Resources.Resources;
using Mirilix.PDF.HeaderFooter;
using Mirilix.Fonts;
using Mirilix.Tabs.Properties;
using PlatformCommon.Support.HeaderFooter;
using Mirilix.PDF.Util;
using Mirilix.Types.Core.Enums;

namespace PlatformCommon.HeaderFooter
{
    public class HeadersAndFootersViewModel : BaseViewModel, IFitContentViewModel
    {
        /// <summary>
        /// Backing field for Finished, which the apply command sets to true only when the user did
        /// not cancel.
        /// </summary>
        private bool _finished;        
        /// <summary>
        /// After Init this holds exactly one entry, _currentDocItem; both commands take the first
        /// entry's page count as the progress total.
        /// </summary>
        List<PageRangeDocItem> _docItemList;        
        PageRangeDocItem _currentDocItem;        
        /// <summary>
        /// When true, Init first loads the existing header/footer from the document's XML, and
        /// Apply deletes the existing header/footers before adding the current one.
        /// </summary>
        bool _isEditing;
        /// <summary>
        /// Optional callback run after apply or delete; it is skipped when null.
        /// </summary>
        Action _updateViewAction;
        IAppearanceUtility _appearanceUtility;        
        /// <summary>
        /// Set while the Update* methods push manager values into the child view models, so the
        /// child PropertyChanged handlers return early instead of echoing the values back into the
        /// manager.
        /// </summary>
        private bool _ignorePropertyChangedEvents;
        /// <summary>
        /// Captured once from the application preferences; every margin conversion in this class
        /// uses these units rather than the PDF's own.
        /// </summary>
        private UnitsEnu _units;
        private bool _fitContentInMargins;        

        /// <summary>
        /// The fields that Init reads (_currentDocItem, _isEditing, _appearanceUtility and
        /// HeaderFooterManager) are all assigned before Init is called, so this order must be kept.
        /// </summary>
        public HeadersAndFootersViewModel(IHeaderFooterManager pManager, IHeaderFooterDialogService pDialogService, Document pActiveDocument,
                                          int pActivePage, List<int> pSelectedPages, bool pIsEditing, Action pUpdateViewAction, IAppearanceUtility pAppearanceUtility)
        {
            _units = APreferences.Keg.ApplicationUnits;
            DialogService = pDialogService;
            _updateViewAction = pUpdateViewAction;
            Title = Strings.StrHeadersAndFooters;
            Finished = false;                     
            _currentDocItem = new PageRangeDocItem(pActiveDocument, null, pActivePage);            
            _isEditing = pIsEditing;
            _appearanceUtility = pAppearanceUtility;

            //Manager
            HeaderFooterManager = pManager;
            
            //Initiate the header/footer
            Init(pActiveDocument, pActivePage);

            // Created after Init; this is safe because the commands built in Init only touch
            // ProgressViewModel when they execute.
            ProgressViewModel = new ProgressDialogViewModel();
        }

        public IHeaderFooterDialogService DialogService { get; set; }

        //Commands
        public ICommand ApplyHeadersFootersCommand { get; private set; }
        public ICommand DeleteAllHeadersFootersCommand { get; private set; }

        public string Title { get; set; }

        /// <summary>
        /// The single source of truth that every child view model edits; SetItem replaces its
        /// CurrentItem when a saved setting is chosen.
        /// </summary>
        public IHeaderFooterManager HeaderFooterManager { get; private set; }

        public EditHeaderFooterViewModel EditHeaderFooterViewModel { get; private set; }

        public EditMarginsViewModel EditMarginsViewModel { get; private set; }

        public SaveSettingsViewModel SaveSettingsViewModel { get; private set; }

        public DocumentPreviewViewModel PreviewViewModel { get; private set; }

        public FontChooserViewModel FontViewModel { get; private set; }

        public ProgressDialogViewModel ProgressViewModel { get; set; }

        public List<PageRangeDocItem> DocItemList
        {
            get { return _docItemList; }
            set 
            {
                _docItemList = value;
                NotifyPropertyChanged("DocItemList");
            }
        }

        public bool Finished
        { 
            get { return _finished; }
            set 
            {
                _finished = value;
                NotifyPropertyChanged("Finished");
            }
        }

        /// <summary>
        /// The value is always stored and always notified, but it reaches the current item and the
        /// preview only when CurrentItem is not null.
        /// </summary>
        public bool FitContentInMargins 
        {
            get { return _fitContentInMargins; }
            set
            {
                _fitContentInMargins = value;
                if (HeaderFooterManager.CurrentItem != null)
                {
                    HeaderFooterManager.CurrentItem.FitContentInMargins = value;
                    PreviewViewModel.FitContentInMargins = value;
                }
                NotifyPropertyChanged("FitContentInMargins");
            }
        }

        #region Init

        /// <summary>
        /// Initiates the header/footer
        /// </summary>
        /// <param name="pActiveDocument">Active Document</param>
        /// <param name="pActivePage">Active Page</param>
        private void Init(Document pActiveDocument, int pActivePage)
        {
            // Selects item 0 in the manager before anything reads CurrentItem; the font chooser
            // and all later steps depend on it.
            HeaderFooterManager.SetItem(0, null);

            //Get font view model
            FontViewModel = new FontChooserViewModel(_appearanceUtility.GetFonts(), HeaderFooterManager);
            
            //If editing, update the HeaderFooterManager's properties from the Xml
            if (_isEditing)
            {
                // Pulls the font, margins, page range and templates out of the document XML into
                // CurrentItem; FontViewModel already exists at this point, which the font lookup
                // below needs.
                UpdateFromXml();

                //No font found - set to the default font
                int fontIndex = GetFontIndex(HeaderFooterManager.CurrentItem.FontItem.FamilyName);                
                // GetFontIndex returns -1 when the stored family name matches no entry in the font
                // list; in that case the item's font falls back to Helvetica from the font cache,
                // so UpdateFontViewModel can find a match later.
                if (fontIndex == -1)
                    HeaderFooterManager.CurrentItem.FontItem = PDFFactory.Worker.GetFontCache().Helvetica;               
            }

            //Edit Header Footer view model
            EditHeaderFooterViewModel = new EditHeaderFooterViewModel(DialogService, pActiveDocument);

            //Add any display previews
            UpdateHeaderTemplates();

            //Preview view model
            PreviewViewModel = new DocumentPreviewViewModel();

            //Edit Margins view model
            EditMarginsViewModel = new EditMarginsViewModel();
            
            //We don't want to save the pdf's units, instead use the user's units in the preferences (in reactor, we would save based on the control's units)            
            EditMarginsViewModel.Units = _units;  

            //settings save view
            SaveSettingsViewModel = new SaveSettingsViewModel(this);

            //Update the font view model for the current item
            UpdateFontViewModel();

            //Get the content strings for the current front and footer strings
            LoadAllContentStrings();
            
            //Hook Up EditHeaderFooter View Model
            EditHeaderFooterViewModel.PropertyChanged += new PropertyChangedEventHandler(EditHeaderFooterViewModel_HandlePropertyChanged);

            //Set the correct doc item and page for the preview
            PreviewViewModel.CurrentHeaderFooter = HeaderFooterManager.CurrentItem;
            // The preview draws CurrentItem on the active page; the same doc item also supplies
            // the page, page number and page count for the content strings.
            PreviewViewModel.DocItem = _currentDocItem;                        
            PreviewViewModel.CurrentPageIndex = _currentDocItem.CurrentPageIndex;

            //Hook up EditMargins View Model
            EditMarginsViewModel.PropertyChanged += new PropertyChangedEventHandler(EditMarginsViewModel_HandlePropertyChanged);

            //Update the margins
            UpdateMarginsViewModel();
            
            //Register for save settings changes
            SaveSettingsViewModel.PropertyChanged += new PropertyChangedEventHandler(SaveSettingsViewModel_HandlePropertyChanged);

            //Register for font changes
            FontViewModel.PropertyChanged += new PropertyChangedEventHandler(FontChooserViewModel_HandlePropertyChanged);

            //Set docItemList to current doc item
            List<PageRangeDocItem> items = new List<PageRangeDocItem>();
            items.Add(_currentDocItem);
            // Assigned through the property so that bound views receive the DocItemList change
            // notification.
            DocItemList = items;

            //When the documentPreview's CurrentPageIndex changes, refresh the strings
            PreviewViewModel.PropertyChanged += DocumentPreviewViewModel_PropertyChanged;
            
            //Commands
            ApplyHeadersFootersCommand = new RelayCommand(ApplyHeadersFootersCommandExecute, ApplyHeaderFootersCommandCanExecute, CommandManager);
            // Apply is enabled only while at least one of the six template texts is non-empty;
            // delete is always enabled.
            DeleteAllHeadersFootersCommand = new RelayCommand(DeleteAllHeadersFootersCommandExecute, DeleteAllHeadersFootersCommandCanExecute, CommandManager);            
        }
        #endregion //Init    

        #region Conversion

        /// <summary>
        /// Converts a point value into the user's preferred units held in _units; ConvertToPoints
        /// below does the reverse, and margins cross between the two whenever they move to or from
        /// the margins view model.
        /// </summary>
        public float ConvertToUnits(float pPoints)
        {
            return AApplicationBase.Core.UnitsManager.ConvertPointsToUnits(_units, pPoints);
        }

        public float ConvertToPoints(float pUnits)
        {
            return AApplicationBase.Core.UnitsManager.ConvertUnitsToPoints(_units, pUnits);
        }

        #endregion //Conversion

        #region Update

        /// <summary>
        /// Updates the HeaderFooterManager's properties: font, margins, page range, and header/footer strings from the doc's Xml
        /// </summary>
        private void UpdateFromXml()
        {
            // The font and page range are read with _currentDocItem as context; the margins and
            // templates are read through the manager alone.
            HeaderFooterManager.UpdateFontFromXml(_currentDocItem);
            HeaderFooterManager.UpdateMarginsFromXml();
            HeaderFooterManager.UpdatePageRangeFromXml(_currentDocItem);
            HeaderFooterManager.UpdateHeaderFooterTemplatesFromXml();
        }

        #endregion //Update

        #region Commands

        private bool ApplyHeaderFootersCommandCanExecute(Object pObject)
        {
            // hasContents is false only when all six texts are null or empty; for example, a
            // LowerCenterText of "Page" with the other five empty enables Apply.
            bool hasContents = !(string.IsNullOrEmpty(EditHeaderFooterViewModel.UpperLeftText) &&
                string.IsNullOrEmpty(EditHeaderFooterViewModel.UpperCenterText) &&
                string.IsNullOrEmpty(EditHeaderFooterViewModel.UpperRightText) &&
                string.IsNullOrEmpty(EditHeaderFooterViewModel.LowerLeftText) &&
                string.IsNullOrEmpty(EditHeaderFooterViewModel.LowerCenterText) &&
                string.IsNullOrEmpty(EditHeaderFooterViewModel.LowerRightText));

            return hasContents;
        }

        /// <summary>
        /// When apply is clicked, add or update the header/footer
        /// </summary>
        /// <param name="pObject">Temp - needed to fulfill the given method structure</param>
        private void ApplyHeadersFootersCommandExecute(Object pObject)
        {
            // Progress is reported as a fraction of the first doc item's page count; for example,
            // p = 5 with 20 pages gives an Increment of 0.25. The float cast prevents integer
            // division, which would give 0.
            int total = DocItemList[0].Pages.Count;
            Action<int> progress = (p) => ProgressViewModel.Increment = (float) p / total;       

            // Cancellation is polled from the progress dialog's UserCancelled flag on each call.
            Func<bool> cancelFunc = () => ProgressViewModel.UserCancelled;            

            //When editing, first remove the header/footers
            if (_isEditing)
            {
                ProgressViewModel.Message = Strings.StrUpdateHeadersAndFooters;
                // When editing, the document's existing header/footers are removed first and the
                // current item is then added in the second pass.
                HeaderFooterSupport.DeleteHeaderFooter(DocItemList, HeaderFooterManager, progress, cancelFunc);
            }

            //When not editing (or right after deleting the header foot/foot, add the current header footer            
            ProgressViewModel.Increment = 0;
            string progressString = _isEditing ? Strings.StrUpdateHeadersAndFooters : Strings.StrAddHeadersFooters;            
            ProgressViewModel.Message = progressString;
            // The second pass reuses the same progress and cancel delegates; the Increment reset
            // just above makes the bar restart from zero after a delete pass.
            HeaderFooterSupport.UpdateHeaderFooter(DocItemList, HeaderFooterManager, progress, cancelFunc);            
                        
            //Update the view
            if(_updateViewAction != null)
                _updateViewAction();

            //Finished
            ProgressViewModel.Finished = true;

            // ProgressViewModel.Finished is set whether or not the user cancelled, but this view
            // model's Finished is set only for a completed run.
            if(!ProgressViewModel.UserCancelled)
                Finished = true;
        }

        private bool DeleteAllHeadersFootersCommandCanExecute(Object pObject)
        {
            return true;
        }

        /// <summary>
        /// Removes the header/footers from DocItemList using the same progress scheme as apply. On
        /// an uncancelled run it sets SaveSettingsViewModel.CurrentIndex to 0, and
        /// SaveSettingsViewModel_HandlePropertyChanged then reloads item 0 into the manager and
        /// every child view model.
        /// </summary>
        private void DeleteAllHeadersFootersCommandExecute(Object pObject)
        {
            //Delete all the current header footers
            int total = DocItemList[0].Pages.Count;
            Action<int> progress = (p) => ProgressViewModel.Increment = (float)p / total;       

            Func<bool> cancelFunc = () => ProgressViewModel.UserCancelled;

            ProgressViewModel.Message = Strings.StrDeleteHeadersAndFooters;
            HeaderFooterSupport.DeleteHeaderFooter(DocItemList, HeaderFooterManager, progress, cancelFunc);
                        
            //Update the view
            if(_updateViewAction != null)
                _updateViewAction();

            //Finished
            ProgressViewModel.Finished = true;

            //Switch the preview back to default (e.g. no header footers)
            if(!ProgressViewModel.UserCancelled)
                SaveSettingsViewModel.CurrentIndex = 0;
        }        

        #endregion //Commands

        #region EventHandlers

        /// <summary>
        /// Detaches the four child handlers that Init attached; after this call, edits made in
        /// those view models no longer reach HeaderFooterManager.
        /// </summary>
        public void UnhookEvents()
        {
            EditHeaderFooterViewModel.PropertyChanged -= EditHeaderFooterViewModel_HandlePropertyChanged;            
            EditMarginsViewModel.PropertyChanged -= EditMarginsViewModel_HandlePropertyChanged;
            SaveSettingsViewModel.PropertyChanged -= SaveSettingsViewModel_HandlePropertyChanged;
            FontViewModel.PropertyChanged -= FontChooserViewModel_HandlePropertyChanged;
        }

        /// <summary>
        /// HeaderFooter changed, so update HeaderFooterManager and PreviewViewModel
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Property changed event args</param>
        void EditHeaderFooterViewModel_HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Returns early while an Update* method is pushing manager values into
            // EditHeaderFooterViewModel, so each template is not set twice.
            if(_ignorePropertyChangedEvents)
                return;
            // Left, center and right map to slots 0, 1 and 2 of PageHeaders (Upper*) or
            // PageFooters (Lower*). For example, editing LowerCenterText sets footer template 1
            // and then reloads PageFooters[1]'s content string for the current page.
            switch (e.PropertyName)
            {
                //Update the item in the HeaderFooterManager, then load the content strings
                case "UpperLeftText":
                    HeaderFooterManager.CurrentItem.SetPageHeaderTemplate(0, EditHeaderFooterViewModel.UpperLeftText);                    
                    LoadContentString(HeaderFooterManager.CurrentItem.PageHeaders[0]);
                    break;
                case "UpperCenterText":
                    HeaderFooterManager.CurrentItem.SetPageHeaderTemplate(1, EditHeaderFooterViewModel.UpperCenterText);                    
                    LoadContentString(HeaderFooterManager.CurrentItem.PageHeaders[1]);
                    break;
                case "UpperRightText":
                    HeaderFooterManager.CurrentItem.SetPageHeaderTemplate(2, EditHeaderFooterViewModel.UpperRightText);                    
                    LoadContentString(HeaderFooterManager.CurrentItem.PageHeaders[2]);
                    break;
                case "LowerLeftText":
                    HeaderFooterManager.CurrentItem.SetPageFooterTemplate(0, EditHeaderFooterViewModel.LowerLeftText);                    
                    LoadContentString(HeaderFooterManager.CurrentItem.PageFooters[0]);
                    break;
                case "LowerCenterText":
                    HeaderFooterManager.CurrentItem.SetPageFooterTemplate(1, EditHeaderFooterViewModel.LowerCenterText);                    
                    LoadContentString(HeaderFooterManager.CurrentItem.PageFooters[1]);
                    break;
                case "LowerRightText":
                    HeaderFooterManager.CurrentItem.SetPageFooterTemplate(2, EditHeaderFooterViewModel.LowerRightText);                    
                    LoadContentString(HeaderFooterManager.CurrentItem.PageFooters[2]);
                    break;
            }
            // These two steps run for every property name, including names not matched above: the
            // preview is handed the updated item and the settings are marked unsaved.
            PreviewViewModel.CurrentHeaderFooter = HeaderFooterManager.CurrentItem;
            SaveSettingsViewModel.IsDirty = true;
        }
                
        /// <summary>
        /// Null slots are skipped. The page number passed is the zero-based index plus one: for
        /// page index 2 of a 10-page document, it passes page number 3, page count 10 and index 2.
        /// </summary>
        private void LoadContentString(PageHeaderFooter pPageHeaderFooter)
        {
            if (pPageHeaderFooter != null)            
                pPageHeaderFooter.LoadContentString(_currentDocItem.Document, _currentDocItem.CurrentPage, _currentDocItem.CurrentPageIndex + 1, _currentDocItem.Pages.Count, _currentDocItem.CurrentPageIndex);
        }

        /// <summary>
        /// Refreshes the content strings of every non-null header and footer slot for the current
        /// page. It runs after templates are reloaded and whenever the preview's page changes.
        /// </summary>
        private void LoadAllContentStrings()
        {
            PageHeaderFooter[] headers = HeaderFooterManager.CurrentItem.PageHeaders;
            PageHeaderFooter[] footers = HeaderFooterManager.CurrentItem.PageFooters;

            foreach (PageHeaderFooter header in headers)
            {
                if(header != null)
                    header.LoadContentString(_currentDocItem.Document, _currentDocItem.CurrentPage, _currentDocItem.CurrentPageIndex + 1, _currentDocItem.Pages.Count, _currentDocItem.CurrentPageIndex);
            }

            foreach (PageHeaderFooter footer in footers)
            {
                if(footer != null)
                    footer.LoadContentString(_currentDocItem.Document, _currentDocItem.CurrentPage, _currentDocItem.CurrentPageIndex + 1, _currentDocItem.Pages.Count, _currentDocItem.CurrentPageIndex);
            }
        }

        /// <summary>
        /// Margins changed, update HeaderFooterManager and Preview view model
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Property changed event args</param>
        void EditMarginsViewModel_HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_ignorePropertyChangedEvents)
                return;
            // Margins in the view model are in user units and are converted to points before they
            // are stored on the current item.
            switch (e.PropertyName)
            {                
                case "Left":
                    HeaderFooterManager.CurrentItem.SetMarginsLeft(ConvertToPoints(EditMarginsViewModel.Left), true);                    
                    break;
                case "Right":
                    HeaderFooterManager.CurrentItem.SetMarginsRight(ConvertToPoints(EditMarginsViewModel.Right), true);
                    break;
                case "Top":
                    HeaderFooterManager.CurrentItem.SetMarginsTop(ConvertToPoints(EditMarginsViewModel.Top), true);
                    break;
                case "Bottom":
                    HeaderFooterManager.CurrentItem.SetMarginsBottom(ConvertToPoints(EditMarginsViewModel.Bottom), true);
                    break;
            }
            // As with template edits, the preview refresh and the dirty flag apply to every
            // property name.
            PreviewViewModel.CurrentHeaderFooter = HeaderFooterManager.CurrentItem;
            SaveSettingsViewModel.IsDirty = true;
        }

        /// <summary>
        /// Save settings changed
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Property changed event args</param>
        void SaveSettingsViewModel_HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Returns early during programmatic updates; otherwise only a CurrentIndex change
            // reloads anything.
            if(_ignorePropertyChangedEvents)
                return;

            switch (e.PropertyName)
            {
                case "CurrentIndex":
                    //Change the header footer, then update the header/footer strings, margins, and font strings
                    HeaderFooterManager.SetItem(SaveSettingsViewModel.CurrentIndex, SaveSettingsViewModel.Settings[SaveSettingsViewModel.CurrentIndex]);
                    UpdateMarginsViewModel();
                    UpdateHeaderTemplates();
                    UpdateFontViewModel();

                    // Cleared last, because the freshly loaded setting has no unsaved edits.
                    SaveSettingsViewModel.IsDirty = false;
                    break;
            }
            // The preview is refreshed for every property name, not only for CurrentIndex.
            PreviewViewModel.CurrentHeaderFooter = HeaderFooterManager.CurrentItem;   
        }

        /// <summary>
        /// Font changed
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Property changed event args</param>
        void FontChooserViewModel_HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Family, bold and italic are read together before the switch because UpdateFontItem
            // always takes all three. Changing any one of them rebuilds the font item from the
            // combined state, not from that single field.
            if (_ignorePropertyChangedEvents)
                return;
            //Need to set the font attributes together and not separately
            string fontFamily = FontViewModel.CurrentFamily;
            bool italic = FontViewModel.IsItalic;
            bool bold = FontViewModel.IsBold;
            switch (e.PropertyName)
            {
                case "CurrentFontIndex":
                    HeaderFooterManager.UpdateFontItem(fontFamily, bold, italic);                    
                    break;
                case "CurrentFontSizeIndex":
                    // FontSizes holds text, so the selected entry is parsed into an integer; for
                    // example, "12" gives a size of 12.
                    HeaderFooterManager.CurrentItem.FontSize = int.Parse(FontViewModel.FontSizes[FontViewModel.CurrentFontSizeIndex]);
                    break;
                case "Color":
                    HeaderFooterManager.CurrentItem.FontColor = FontViewModel.Color;
                    break;
                case "IsBold":
                    HeaderFooterManager.UpdateFontItem(fontFamily, bold, italic);                    
                    break;
                case "IsItalic":
                    HeaderFooterManager.UpdateFontItem(fontFamily, bold, italic);                    
                    break;
                case "IsUnderline":
                    HeaderFooterManager.CurrentItem.FontUnderline = FontViewModel.IsUnderline;
                    break;
            }
            // The preview is refreshed and the settings are marked dirty for every font property
            // change, including names not matched above.
            PreviewViewModel.CurrentHeaderFooter = HeaderFooterManager.CurrentItem;
            SaveSettingsViewModel.IsDirty = true;
        }

        /// <summary>
        /// This handler does not check _ignorePropertyChangedEvents. Each page change in the
        /// preview rebuilds the content strings so that page-dependent text follows the page shown.
        /// </summary>
        void DocumentPreviewViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                // Only CurrentPageIndex matters; other preview property changes are ignored.
                case "CurrentPageIndex":
                    LoadAllContentStrings();
                break;
            }
        }
        #endregion //EventHandlers

        #region Update

        /// <summary>
        /// Update the header/footer strings from the HeaderFooterManager's current item's page header/footers
        /// </summary>
        public void UpdateHeaderTemplates()
        {
            // Suppresses EditHeaderFooterViewModel's handler, because SetHeadersFooters raises
            // text changes that would otherwise write each template back into the manager.
            _ignorePropertyChangedEvents = true;

            // The six entries are in upper-left, upper-center, upper-right, lower-left,
            // lower-center, lower-right order, which matches the slots used by the template-change
            // handler; a null slot becomes an empty string.
            List<String> templates = new List<string>();            
            PageHeaderFooter[] headers = HeaderFooterManager.CurrentItem.PageHeaders;
            PageHeaderFooter[] footers = HeaderFooterManager.CurrentItem.PageFooters;
            // upper left
            templates.Add(headers[0] == null ? String.Empty : headers[0].Template);
            //upper center
            templates.Add(headers[1] == null ? String.Empty : headers[1].Template);
            //upper right
            templates.Add(headers[2] == null ? String.Empty : headers[2].Template);
            //lower left
            templates.Add(footers[0] == null ? String.Empty : footers[0].Template);
            //lower center
            templates.Add(footers[1] == null ? String.Empty : footers[1].Template);
            //lower right
            templates.Add(footers[2] == null ? String.Empty : footers[2].Template);

            EditHeaderFooterViewModel.SetHeadersFooters(templates);
            
            //Also update the content strings
            PageHeaderFooter[] editHeaders = HeaderFooterManager.CurrentItem.PageHeaders;
            PageHeaderFooter[] editFooters = HeaderFooterManager.CurrentItem.PageFooters;
            // The content strings are rebuilt so the preview text matches the templates just
            // pushed.
            LoadAllContentStrings();
                       
            // Reset only after all six texts and the content strings have been updated.
            _ignorePropertyChangedEvents = false;
        }
        
        /// <summary>
        /// Update the font view model for the current HeaderFooterManager item
        /// </summary>
        private void UpdateFontViewModel()
        {
            // Suppresses the font handler, which would otherwise call UpdateFontItem or overwrite
            // the size while each field below is assigned.
            _ignorePropertyChangedEvents = true;
            // The size is cast to int, formatted as text and looked up in FontSizes; a size with
            // no matching entry gives an index of -1.
            FontViewModel.CurrentFontSizeIndex = FontViewModel.FontSizes.ToList().IndexOf(((int)HeaderFooterManager.CurrentItem.FontSize).ToString());
            int fontIndex = GetFontIndex(HeaderFooterManager.CurrentItem.FontItem.FamilyName);
            FontViewModel.CurrentFontIndex = fontIndex;
            FontViewModel.Color = HeaderFooterManager.CurrentItem.FontColor;
            FontViewModel.IsBold = HeaderFooterManager.CurrentItem.FontItem.Bold;
            FontViewModel.IsItalic = HeaderFooterManager.CurrentItem.FontItem.Italic;
            FontViewModel.IsUnderline = HeaderFooterManager.CurrentItem.FontUnderline;
            _ignorePropertyChangedEvents = false;
        }        

        /// <summary>
        /// Get the index of the currently selected font
        /// </summary>
        /// <param name="pFontFamily">font family</param>
        /// <returns>int - the index</returns>
        public int GetFontIndex(String pFontFamily)
        {
            // Compares each entry's ButtonDisplayTitle exactly with the family name and returns
            // the first match's index, or -1 when there is none.
            return FontViewModel.FontList.Items.FindIndex(x => x.ButtonDisplayTitle == pFontFamily);
        }        

        private void UpdateMarginsViewModel()
        {
            // Suppresses the margins handler, so assigning these values does not convert them back
            // into points and mark the settings dirty.
            _ignorePropertyChangedEvents = true;

            //Update the margins viewmodel from HeaderFooterManager's current item
            EditMarginsViewModel.Left = ConvertToUnits(HeaderFooterManager.CurrentItem.GetMarginsLeft(true));
            EditMarginsViewModel.Right = ConvertToUnits(HeaderFooterManager.CurrentItem.GetMarginsRight(true));
            EditMarginsViewModel.Top = ConvertToUnits(HeaderFooterManager.CurrentItem.GetMarginsTop(true));
            EditMarginsViewModel.Bottom = ConvertToUnits(HeaderFooterManager.CurrentItem.GetMarginsBottom(true));            
            // Left and right margins may reach the page width minus 0.5 units, while top and
            // bottom may reach half the page height. For example, with inches as the units and an
            // 8.5 by 11 page, LeftMax is 8.0 and TopMax is 5.5.
            EditMarginsViewModel.LeftMax = ConvertToUnits(_currentDocItem.CurrentPage.Width) - 0.5f;          
            EditMarginsViewModel.RightMax = ConvertToUnits(_currentDocItem.CurrentPage.Width) - 0.5f;
            EditMarginsViewModel.TopMax = ConvertToUnits(_currentDocItem.CurrentPage.Height) / 2;
            EditMarginsViewModel.BottomMax = ConvertToUnits(_currentDocItem.CurrentPage.Height) / 2;

            _ignorePropertyChangedEvents = false;
        }
        #endregion

        /// <summary>
        /// Forwards subscriptions on the interface's PropertyChanged event to this view model's own
        /// PropertyChanged event, so IFitContentViewModel listeners receive the same notifications,
        /// such as FitContentInMargins.
        /// </summary>
        event PropertyChangedEventHandler IFitContentViewModel.PropertyChanged
        {
            add
            {
               this.PropertyChanged += value;
            }

            remove
            {
               this.PropertyChanged -= value;
            }
        }
    }
}
