/*
 * Holds one row's key, title and two display strings. Key and Title are fixed at construction.
 * Current and Total raise PropertyChanged only when the new string differs by ordinal comparison
 * from the stored one.
 */
using System.ComponentModel;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.Measurements
{
    /// <summary>
    /// A row of the measurement totals; the view model sets its values as the totals change.
    /// </summary>
    public class MeasurementItem : IMeasurementItem
    {
        /// <summary>
        /// Both start empty rather than null, matching the empty string the totals view model uses
        /// for zero, so a first refresh of a zero value raises nothing.
        /// </summary>
        private string m_sCurrent = string.Empty;
        private string m_sTotal = string.Empty;

        public MeasurementItem(string pKey, string pTitle)
        {
            Key = pKey;
            Title = pTitle;
        }

        public string Key { get; private set; }

        public string Title { get; private set; }

        public string Current
        {
            get { return m_sCurrent; }
            set
            {
                if (m_sCurrent == value)
                    return;
                m_sCurrent = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Current)));
            }
        }

        public string Total
        {
            get { return m_sTotal; }
            set
            {
                if (m_sTotal == value)
                    return;
                m_sTotal = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Total)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
