using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Graphics;
using Mirilix.Tabs.Properties;

namespace PlatformCommon.HeaderFooter
{
    /// <summary>
    /// The font of the headers and footers as the font row shows it: the family (an index into
    /// FontList), the size (an index into FontSizes), colour and bold, italic and underline.
    /// Each change is raised under the property's name.
    /// </summary>
    public class FontChooserViewModel : BaseViewModel
    {
        private int _currentFontIndex;
        private int _currentFontSizeIndex;
        private BBColor _color;
        private bool _isBold;
        private bool _isItalic;
        private bool _isUnderline;

        public FontChooserViewModel(IDropDownList pFontList, IHeaderFooterManager pManager)
        {
            FontList = pFontList;
            Manager = pManager;
        }

        public IDropDownList FontList { get; private set; }

        /// <summary>
        /// Looks up the faces a family offers.
        /// </summary>
        public IHeaderFooterManager Manager { get; private set; }

        /// <summary>
        /// Point sizes offered for header and footer text: the same sizes the property panels offer.
        /// </summary>
        public string[] FontSizes
        {
            get { return Platform.Common.Constants.SUPPORTED_FONT_SIZES; }
        }

        public int CurrentFontIndex
        {
            get { return _currentFontIndex; }
            set { _currentFontIndex = value; NotifyPropertyChanged("CurrentFontIndex"); }
        }

        /// <summary>
        /// The family chosen in FontList, or the current item's family when none of the list is
        /// chosen (index -1).
        /// </summary>
        public string CurrentFamily => CurrentFontIndex >= 0 ? FontList.Items[CurrentFontIndex].ButtonDisplayTitle : Manager.CurrentItem.FontItem.FamilyName;

        public int CurrentFontSizeIndex
        {
            get { return _currentFontSizeIndex; }
            set { _currentFontSizeIndex = value; NotifyPropertyChanged("CurrentFontSizeIndex"); }
        }

        public BBColor Color
        {
            get { return _color; }
            set { _color = value; NotifyPropertyChanged("Color"); }
        }

        public bool IsBold
        {
            get { return _isBold; }
            set { _isBold = value; NotifyPropertyChanged("IsBold"); }
        }

        public bool IsItalic
        {
            get { return _isItalic; }
            set { _isItalic = value; NotifyPropertyChanged("IsItalic"); }
        }

        public bool IsUnderline
        {
            get { return _isUnderline; }
            set { _isUnderline = value; NotifyPropertyChanged("IsUnderline"); }
        }
    }
}
