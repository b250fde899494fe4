/*
 * Holds the four summary page margins for editing. They are loaded from the preferences store at
 * construction and written back only when WritePreferences is called.
 */
using Mirilix.Core.Application.ViewModel;
using Mirilix.PDF;

namespace PlatformCommon
{
    public class SummaryMarginsViewModel : BaseViewModel
    {
        private float _left;
        private float _right;
        private float _top;
        private float _bottom;

        public SummaryMarginsViewModel()
        {
            // Populate initial information from the preferences
            ReadPreferences();           
        }

        /// <summary>
        /// Each setter stores any value and raises a change notification; no range checks are
        /// applied here.
        /// </summary>
        public float Left
        {
            get
            {
                return _left;
            }

            set
            {
                _left = value;
                NotifyPropertyChanged("Left");
            }
        }

        public float Right
        {
            get
            {
                return _right;
            }

            set
            {
                _right = value;
                NotifyPropertyChanged("Right");
            }
        }

        public float Top
        {
            get
            {
                return _top;
            }

            set
            {
                _top = value;
                NotifyPropertyChanged("Top");
            }
        }

        public float Bottom
        {
            get
            {
                return _bottom;
            }

            set
            {
                _bottom = value;
                NotifyPropertyChanged("Bottom");
            }
        }

        /// <summary>
        /// Goes through the property setters, so each load raises a change notification for every
        /// margin.
        /// </summary>
        public void ReadPreferences()
        {
            // Populate initial information from the preferences
            Left = APreferences.Keg.MarkupSummaryLeftMargin;
            Right = APreferences.Keg.MarkupSummaryRightMargin;
            Top = APreferences.Keg.MarkupSummaryTopMargin;
            Bottom = APreferences.Keg.MarkupSummaryBottomMargin;
        }

        /// <summary>
        /// Writes the backing fields directly, so saving raises no change notifications. Until this
        /// is called, edits stay in this object only.
        /// </summary>
        public void WritePreferences()
        {
            APreferences.Keg.MarkupSummaryLeftMargin = _left;
            APreferences.Keg.MarkupSummaryRightMargin = _right;
            APreferences.Keg.MarkupSummaryTopMargin = _top;
            APreferences.Keg.MarkupSummaryBottomMargin = _bottom;
        }
    }
}
