/*
 * Stores eight pairs of current and total values, seven as floats and the count as ints, and
 * raises PropertyChanged through one helper. Set compares the old and new values with
 * object.Equals, so writing the same value raises nothing. The caller's property name comes from
 * CallerMemberName. The model does no arithmetic itself: the measurement interactor adds currents
 * into totals, and the totals view model writes zeros to clear them.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ValviDor.Model.Core
{
    /// <summary>
    /// The running measurement totals. Each kind has the value of the measurement being taken
    /// now (Current…) and the sum of the finished ones (Total…); the values are in the units of
    /// the measure they were taken with, angles in degrees. Each change is announced, so the
    /// totals panel shows it.
    /// </summary>
    public class MeasurementTotalsModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Every field starts at zero, which the totals view model shows as an empty cell.
        /// </summary>
        private float m_fCurrentLength;
        private float m_fTotalLength;
        private float m_fCurrentPolylength;
        private float m_fTotalPolylength;
        private float m_fCurrentPerimeter;
        private float m_fTotalPerimeter;
        private float m_fCurrentArea;
        private float m_fTotalArea;
        private float m_fCurrentVolume;
        private float m_fTotalVolume;
        private float m_fCurrentRadius;
        private float m_fTotalRadius;
        private float m_fCurrentAngle;
        private float m_fTotalAngle;
        /// <summary>
        /// The count pair is int, unlike the rest. The totals view model reads it through float
        /// delegates, so it is converted implicitly there.
        /// </summary>
        private int m_iCurrentCount;
        private int m_iTotalCount;

        public float CurrentLength
        {
            get { return m_fCurrentLength; }
            set { Set(ref m_fCurrentLength, value); }
        }

        public float TotalLength
        {
            get { return m_fTotalLength; }
            set { Set(ref m_fTotalLength, value); }
        }

        public float CurrentPolylength
        {
            get { return m_fCurrentPolylength; }
            set { Set(ref m_fCurrentPolylength, value); }
        }

        public float TotalPolylength
        {
            get { return m_fTotalPolylength; }
            set { Set(ref m_fTotalPolylength, value); }
        }

        public float CurrentPerimeter
        {
            get { return m_fCurrentPerimeter; }
            set { Set(ref m_fCurrentPerimeter, value); }
        }

        public float TotalPerimeter
        {
            get { return m_fTotalPerimeter; }
            set { Set(ref m_fTotalPerimeter, value); }
        }

        public float CurrentArea
        {
            get { return m_fCurrentArea; }
            set { Set(ref m_fCurrentArea, value); }
        }

        public float TotalArea
        {
            get { return m_fTotalArea; }
            set { Set(ref m_fTotalArea, value); }
        }

        public float CurrentVolume
        {
            get { return m_fCurrentVolume; }
            set { Set(ref m_fCurrentVolume, value); }
        }

        public float TotalVolume
        {
            get { return m_fTotalVolume; }
            set { Set(ref m_fTotalVolume, value); }
        }

        public float CurrentRadius
        {
            get { return m_fCurrentRadius; }
            set { Set(ref m_fCurrentRadius, value); }
        }

        public float TotalRadius
        {
            get { return m_fTotalRadius; }
            set { Set(ref m_fTotalRadius, value); }
        }

        public float CurrentAngle
        {
            get { return m_fCurrentAngle; }
            set { Set(ref m_fCurrentAngle, value); }
        }

        public float TotalAngle
        {
            get { return m_fTotalAngle; }
            set { Set(ref m_fTotalAngle, value); }
        }

        public int CurrentCount
        {
            get { return m_iCurrentCount; }
            set { Set(ref m_iCurrentCount, value); }
        }

        public int TotalCount
        {
            get { return m_iTotalCount; }
            set { Set(ref m_iTotalCount, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every property setter goes through here, so this one method decides both whether the
        /// field changes and whether an event is raised.
        /// </summary>
        private void Set<T>(ref T pField, T pValue, [CallerMemberName] string pName = null)
        {
            // T is boxed for Equals(object, object). For floats this means NaN equals NaN, so
            // writing NaN twice raises only once, and 0 and -0 also count as equal.
            if (Equals(pField, pValue))
                return;
            pField = pValue;
            // Raised after the field is written, so handlers that read the property see the new
            // value; with no subscribers nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pName));
        }
    }
}
