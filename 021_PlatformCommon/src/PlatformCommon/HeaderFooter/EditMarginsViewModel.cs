/*
 * Holds the four header/footer margins and their upper bounds as floats. Every setter stores the
 * value and raises a change under a hard-coded property name, even when the value is the same.
 * Nothing checks a margin against its maximum or against zero, so any clamping must happen in the
 * view or the caller.
 */
using Mirilix.Core.Application.ViewModel;
using Mirilix.Types.Core.Enums;

namespace PlatformCommon.HeaderFooter
{
    /// <summary>
    /// The four header/footer margins in the user's units, with the largest value each may take.
    /// Each change is raised under the property's name.
    /// </summary>
    public class EditMarginsViewModel : BaseViewModel
    {
        private float _left;
        private float _right;
        private float _top;
        private float _bottom;
        private float _leftMax;
        private float _rightMax;
        private float _topMax;
        private float _bottomMax;

        /// <summary>
        /// A plain auto-property with no notification. Changing Units after binding is not
        /// announced, and the stored margins are not converted to the new units.
        /// </summary>
        public UnitsEnu Units { get; set; }

        public float Left
        {
            get { return _left; }
            // The string must match the property name exactly; renaming the property without
            // changing the string stops its updates from reaching bindings.
            set { _left = value; NotifyPropertyChanged("Left"); }
        }

        public float Right
        {
            get { return _right; }
            set { _right = value; NotifyPropertyChanged("Right"); }
        }

        public float Top
        {
            get { return _top; }
            set { _top = value; NotifyPropertyChanged("Top"); }
        }

        public float Bottom
        {
            get { return _bottom; }
            set { _bottom = value; NotifyPropertyChanged("Bottom"); }
        }

        /// <summary>
        /// Maximums are stored as given and never applied to Left; setting LeftMax below the
        /// current Left leaves Left unchanged.
        /// </summary>
        public float LeftMax
        {
            get { return _leftMax; }
            set { _leftMax = value; NotifyPropertyChanged("LeftMax"); }
        }

        public float RightMax
        {
            get { return _rightMax; }
            set { _rightMax = value; NotifyPropertyChanged("RightMax"); }
        }

        public float TopMax
        {
            get { return _topMax; }
            set { _topMax = value; NotifyPropertyChanged("TopMax"); }
        }

        public float BottomMax
        {
            get { return _bottomMax; }
            set { _bottomMax = value; NotifyPropertyChanged("BottomMax"); }
        }
    }
}
