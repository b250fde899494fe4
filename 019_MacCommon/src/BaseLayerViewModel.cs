/*
 * Holds the state that the add and edit layer dialogs share: a weak link to the OverlayViewModel,
 * the document, the DocumentLayerItem being built, and the name and colour shown in the dialog.
 * Name, colour and validity setters raise PropertyChanged so the dialogs can react.
 * ValidateLayerName checks a proposed name against the other layers. SetPagesCleanText transfers
 * the dialog's page-range choice onto LayerItem.
 */
using System;
using PlatformCommon;
using Mirilix.Apple.PDF;
using System.Collections.Generic;
using CoreGraphics;
using System.Linq;
using Mirilix.PDF;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using ValviDor.Model.PDF.Core;
using Mirilix.Studio.Client.SDK;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModel;
using AppKit;
using SelleTro.Framework;
using Mac.Common.Application;
using System.IO;

namespace Mac.Common
{
    public class BaseLayerViewModel : BaseViewModel
    {
        /// <summary>
        /// Held weakly so this dialog model does not keep the overlay model alive; ViewModel
        /// resolves it on every access.
        /// </summary>
        readonly WeakReference<OverlayViewModel> _viewModel;
        CGColor _color;
        string _layerName;
        bool _validLayerName;
        public readonly string Title;
        protected OverlayViewModel ViewModel
        {
            get
            {
                return _viewModel.GetTarget();
            }
        }
        protected Document Doc { get; set; }
        public DocumentLayerItem LayerItem { get; set; }
        public List<int> SelectedPages { get; set; }

        public string DocumentName
        {
            get
            {
                // Shows only the file name part of the path, or an empty string before a document
                // is loaded.
                return (Doc == null) ? string.Empty : System.IO.Path.GetFileName(Doc.FileName);
            }
        }

        public virtual bool HasDocument { get { return Doc != null; } }

        public int PageCount
        {
            get
            {
                // Zero pages when no document is loaded; the page range view is sized from this
                // value.
                return (Doc == null) ? 0 : Doc.DocCatalog.Pages.Count;
            }
        }

        public CGColor Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                NotifyPropertyChanged("Color");
            }
        }

        public string LayerName
        {
            get
            {
                return _layerName;
            }
            set
            {
                _layerName = value;
                NotifyPropertyChanged("LayerName");
            }
        }

        public bool ValidLayerName
        {
            get
            {
                return _validLayerName;
            }
            // Only ValidateLayerName changes this, so the flag reflects the last name checked, not
            // the current LayerName.
            protected set
            {
                _validLayerName = value;
                NotifyPropertyChanged("ValidLayerName");
            }
        }

        /// <summary>
        /// Whitespace-only or empty names fail. Other names are matched case-sensitively, so with
        /// layers "A" and "B", "a" is valid. When editing layer index 1, "B" is also valid.
        /// </summary>
        public bool ValidateLayerName(string pLayerName)
        {
            if (String.IsNullOrWhiteSpace(pLayerName))
            {
                ValidLayerName = false;
            }
            // An edited layer may keep its own name; only the other layers' names are taken.
            else if (ViewModel.Layers.Where((l, i) => !(this is EditLayerViewModel) || i != ViewModel.SelectedLayerIndex).Select(l => l.LayerName).Contains(pLayerName))
            {
                ValidLayerName = false;
            }
            else
            {
                ValidLayerName = true;
            }
            return ValidLayerName;
        }

        public BaseLayerViewModel(OverlayViewModel pViewModel, string pTitle)
        {
            _viewModel = new WeakReference<OverlayViewModel>(pViewModel);
            Title = pTitle;
        }

        /// <summary>
        /// Assumes LayerItem is set. Selected resets the text to the item's default, Custom stores
        /// the typed text, and All and Current leave the text unchanged. Any other value changes
        /// nothing.
        /// </summary>
        public void SetPagesCleanText(string pSelectionText, PageRangeViewModel.RangeTypeEnum pSelectionType)
        {
            switch (pSelectionType)
            {
                case PageRangeViewModel.RangeTypeEnum.All:
                    LayerItem.PageRangeType = PageRangeEnum.All;
                    break;
                case PageRangeViewModel.RangeTypeEnum.Selected:
                    LayerItem.PageRangeType = PageRangeEnum.Selected;
                    LayerItem.SelectedPagesText = LayerItem.SelectedPagesTextDefault;
                    break;
                case PageRangeViewModel.RangeTypeEnum.Current:
                    LayerItem.PageRangeType = PageRangeEnum.Current;
                    break;
                case PageRangeViewModel.RangeTypeEnum.Custom:
                    LayerItem.PageRangeType = PageRangeEnum.Custom;
                    LayerItem.SelectedPagesText = pSelectionText;
                    break;
            }
        }
    }
}
