/*
 * Builds the header for the session's document list, with an upload button and a sort drop-down.
 * The upload button runs the upload command and is hidden whenever that command cannot execute.
 * The sort menu is rebuilt every time it opens, and choosing an entry writes DocumentSortType on
 * the view model. The button's icon and tooltip then follow that property through
 * ViewModelOnPropertyChanged, and they are applied again when the colour theme changes.
 * Subscriptions to the command and to the global colour singleton are made in the constructor and
 * removed in Dispose.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Framework.Menu;
using ElriLio.UIControls;
using Mirilix.MacCommon.Properties;
using Mac.Common.ToolStrip;

namespace Mac.Common
{
    public class DocumentHeaderView : HeaderViewWithButtons
    {
        readonly StudioSessionViewModel _viewModel;
        ToolStripButtonDropDown _sortButton;
        ToolStripButton _uploadDocumentButton;

        /// <summary>
        /// The menu entries and the button's icon come from these same two icon objects.
        /// GetImagePath is read again at every use rather than stored.
        /// </summary>
        readonly ThemedIcon _iconSortAlpha = new ThemedIcon(ResourcesMac.IconSortAlpha_Dark, ResourcesMac.IconSortAlpha_Light, null);
        readonly ThemedIcon _iconSortDate = new ThemedIcon(ResourcesMac.IconSortDate_Dark, ResourcesMac.IconSortDate_Light, null);

        public DocumentHeaderView(StudioSessionViewModel pViewModel) : base(pViewModel, " " + Mirilix.Core.Localization.CoreLocBind.Strings.StrDocuments)
        {
            _viewModel = pViewModel;
            // The refresh is only queued here. When it runs it dereferences _uploadDocumentButton,
            // so the UploadButton getter must have created the button by then.
            UpdateUploadButton();  
            _viewModel.UploadSessionDocumentsCommand.CanExecuteChanged += OnCanExecuteUploadFilesChanged;            
            // The singleton outlives this view, so the handler is removed again in Dispose.
            // Without that, the singleton's event would keep this view reachable.
            ElriLio.UIControls.DefaultColors.Singleton.ColorThemeChanged += OnColorThemeChanged;
        }

        protected override void Dispose(bool disposing)
        {
            _viewModel.UploadSessionDocumentsCommand.CanExecuteChanged -= OnCanExecuteUploadFilesChanged;            
            ElriLio.UIControls.DefaultColors.Singleton.ColorThemeChanged -= OnColorThemeChanged;

            base.Dispose(disposing);
        }

        void OnColorThemeChanged(object sender, EventArgs e)
        {
            UpdateSortButton();
        }

        protected override List<NSView> GetButtons()
        {
            // The upload button comes first, then the sort button. Both getters create their
            // control on first access and return the cached one afterwards.
            return new List<NSView> { UploadButton, SortButton };
        }

        NSView UploadButton
        {
            get
            {
                if (_uploadDocumentButton == null)
                {
                    _uploadDocumentButton = new ToolStripButton(new ThemedIcon(ResourcesMac.IconStudioUploadFile_Dark, ResourcesMac.IconStudioUploadFile_Light, null), Mirilix.Core.Localization.CoreLocBind.Strings.StrAddFiles, new CGRect(0, 0, 20, 20), (s, e) => _viewModel.UploadSessionDocumentsCommand.Execute(null))
                    {                        
                        TranslatesAutoresizingMaskIntoConstraints = false,
                        DisableClickPassthrough = true
                    };
                    
                }

                return _uploadDocumentButton;
            }
        }

        NSView SortButton
        {
            get
            {
                if (_sortButton == null)
                {                                        
                    // The button starts with the alphabetical icon and its own tooltip text.
                    // UpdateSortButton replaces both with the by-name or by-date values only when
                    // the sort type or the theme changes.
                    _sortButton = new ToolStripButtonDropDown(_iconSortAlpha, Mirilix.Core.Localization.CoreLocBind.Strings.StrSortAlphabetically, new CGRect(0, 0, 20, 20))
                    {
                        DisableClickPassthrough = true,
                        TranslatesAutoresizingMaskIntoConstraints = false,
                        DrawArrow = false
                    };
                    // The handler is hooked once, at creation. The menu contents are filled in by
                    // the handler itself, so they reflect the view model at the moment the menu
                    // opens.
                    _sortButton.OnBeforeDropDown += OnBeforeDropDownSortButton;                 
                    
                }

                return _sortButton;
            }
        }

        void OnBeforeDropDownSortButton(object sender, EventArgs e)
        {
            // The menu is cleared first because this handler runs on every open; without the
            // clear, the two entries would be appended again each time. Toggled marks the entry
            // for the current sort type, so with Date only the second entry is ticked.
            _sortButton.RemoveAllItems();
            _sortButton.AddMenuItem(new NativeMenuItem(Mirilix.Core.Localization.CoreLocBind.Strings.StrByAlpha, _iconSortAlpha.GetImagePath(), new EventHandler(SortByName), (string)null)
            {
                Toggled = _viewModel.DocumentSortType == StudioSortType.Alpha,
            });
            _sortButton.AddMenuItem(new NativeMenuItem(Mirilix.Core.Localization.CoreLocBind.Strings.StrByDate, _iconSortDate.GetImagePath(), new EventHandler(SortByDate), (string)null)
            {
                Toggled = _viewModel.DocumentSortType == StudioSortType.Date
            });
        }

        protected override void ViewModelOnPropertyChanged(string pPropName)
        {
            // Only DocumentSortType is handled. The nameof gives the plain name
            // "DocumentSortType", and every other property name falls through with no effect.
            switch (pPropName)
            {
                case nameof(_viewModel.DocumentSortType):
                    UpdateSortButton();
                break;
            }
        }

        void OnCanExecuteUploadFilesChanged(object sender, EventArgs e)
        {
            UpdateUploadButton();
        }

        void UpdateUploadButton()
        {
            // This is the same deferred pattern as in the constructor: the Hidden change is made
            // on the main thread, using CanExecute with a null parameter.
            BeginInvokeOnMainThread(() =>
             {
                 _uploadDocumentButton.Hidden = !_viewModel.UploadSessionDocumentsCommand.CanExecute(null);
             });
        }
        
        void UpdateSortButton()
        {
            // This runs on the caller's thread and needs _sortButton to exist already. A sort type
            // other than Alpha or Date leaves the icon and tooltip as they were, but the button is
            // still marked for redraw.
            switch (_viewModel.DocumentSortType)
            {
                case StudioSortType.Alpha:
                    _sortButton.BitmapImagePath = _iconSortAlpha.GetImagePath();
                    _sortButton.ToolTip = Mirilix.Core.Localization.CoreLocBind.Strings.StrByAlpha;                  
                    break;
                case StudioSortType.Date:
                    _sortButton.BitmapImagePath = _iconSortDate.GetImagePath();
                    _sortButton.ToolTip = Mirilix.Core.Localization.CoreLocBind.Strings.StrByDate;                  
                break;
            }          

            _sortButton.NeedsDisplay = true;
        }

        void SortByName(object sender, EventArgs e)
        {
            // Only the property is set here. The icon and tooltip change when the DocumentSortType
            // notification reaches ViewModelOnPropertyChanged.
            _viewModel.DocumentSortType = StudioSortType.Alpha;
        }

        void SortByDate(object sender, EventArgs e)
        {
            _viewModel.DocumentSortType = StudioSortType.Date;
        }
    }
}
