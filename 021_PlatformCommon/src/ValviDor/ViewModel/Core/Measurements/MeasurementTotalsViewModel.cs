/*
 * Builds a fixed table of eight rows, each pairing a MeasurementItem with delegates that read,
 * clear or reset one pair of properties on the totals model. It subscribes to the model's
 * PropertyChanged event. On any change it rewrites every row's Current and Total text and the
 * header. The commands therefore only write zeros into the model and rely on that event to update
 * the display. Formatting uses the measurement context's current formatter, looked up again on
 * every call.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.PDF.Measurement;
using ValviDor.Model.Core;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.Measurements
{
    /// <summary>
    /// Shows the totals model as one row per kind of measurement, its values formatted by the
    /// measure of the measurement context; a value of zero shows as empty. The selected
    /// measurements reach it through the totals model, which the presenter fills from them.
    /// </summary>
    public class MeasurementTotalsViewModel : ViewModel, IMeasurementTotalsViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Chooses the formatting branch; Polylength, Perimeter and Radius share Distance with
        /// Length.
        /// </summary>
        private enum FormatKind { Distance, Area, Volume, Angle, Count }

        /// <summary>
        /// Ties one displayed row to its pair of model properties through delegates, so Refresh,
        /// ClearCurrents and ResetTotals loop over the table instead of naming each property.
        /// </summary>
        private sealed class Row
        {
            public MeasurementItem Item;
            public FormatKind Kind;
            public Func<MeasurementTotalsModel, float> Current;
            public Func<MeasurementTotalsModel, float> Total;
            public Action<MeasurementTotalsModel> ClearCurrent;
            public Action<MeasurementTotalsModel> ResetTotal;
        }

        private readonly MeasurementTotalsModel m_oTotals;
        private readonly IMeasurementContext m_oMeasurementContext;
        /// <summary>
        /// The array order is the display order of MeasurementItemList, and it also decides which
        /// total HeaderText shows.
        /// </summary>
        private readonly Row[] m_oRows;
        private bool m_bIsDetached;

        public MeasurementTotalsViewModel(MeasurementTotalsModel pMeasurementTotalsModel,
            ISelectedMeasurementsContext pSelectedMeasurementsContext, IMeasurementContext pMeasurementContext)
        {
            m_oTotals = pMeasurementTotalsModel;
            m_oMeasurementContext = pMeasurementContext;

            // The key doubles as the title. The Count delegates return ints that become floats
            // here, and Format casts them back to int.
            m_oRows = new[]
            {
                NewRow("Length", FormatKind.Distance, m => m.CurrentLength, m => m.TotalLength, m => m.CurrentLength = 0, m => m.TotalLength = 0),
                NewRow("Polylength", FormatKind.Distance, m => m.CurrentPolylength, m => m.TotalPolylength, m => m.CurrentPolylength = 0, m => m.TotalPolylength = 0),
                NewRow("Perimeter", FormatKind.Distance, m => m.CurrentPerimeter, m => m.TotalPerimeter, m => m.CurrentPerimeter = 0, m => m.TotalPerimeter = 0),
                NewRow("Area", FormatKind.Area, m => m.CurrentArea, m => m.TotalArea, m => m.CurrentArea = 0, m => m.TotalArea = 0),
                NewRow("Volume", FormatKind.Volume, m => m.CurrentVolume, m => m.TotalVolume, m => m.CurrentVolume = 0, m => m.TotalVolume = 0),
                NewRow("Radius", FormatKind.Distance, m => m.CurrentRadius, m => m.TotalRadius, m => m.CurrentRadius = 0, m => m.TotalRadius = 0),
                NewRow("Angle", FormatKind.Angle, m => m.CurrentAngle, m => m.TotalAngle, m => m.CurrentAngle = 0, m => m.TotalAngle = 0),
                NewRow("Count", FormatKind.Count, m => m.CurrentCount, m => m.TotalCount, m => m.CurrentCount = 0, m => m.TotalCount = 0),
            };

            // Items are added once; Refresh changes their texts in place, so the collection raises
            // no add or remove after construction.
            MeasurementItemList = new ObservableCollection<IMeasurementItem>();
            foreach (Row oRow in m_oRows)
                MeasurementItemList.Add(oRow.Item);

            ClearCurrentsCommand = new RelayCommand(pParam => ClearCurrents());
            ResetTotalsCommand = new RelayCommand(pParam => ResetTotals());
            // Currents are cleared before totals. Each field that actually changes fires the model
            // event and a full Refresh, so clearing all sixteen nonzero values refreshes sixteen
            // times.
            ClearTotalsCommand = new RelayCommand(pParam =>
            {
                ClearCurrents();
                ResetTotals();
            });
            // Only flips the flag and announces it; what detaching does is up to whatever binds
            // IsDetached.
            DetachReattachCommand = new RelayCommand(pParam => IsDetached = !IsDetached);

            // The model holds this view model through the handler for as long as the model lives.
            m_oTotals.PropertyChanged += (pSender, pArgs) => Refresh();
            // Fills the rows once at construction, so they show the model's state before its first
            // change.
            Refresh();
        }

        public ObservableCollection<IMeasurementItem> MeasurementItemList { get; private set; }

        /// <summary>
        /// The first total there is, after its kind (as "Length 20.0 ft"): the totals button's title; empty with none.
        /// </summary>
        public string HeaderText { get; private set; } = string.Empty;

        public ICommand ClearCurrentsCommand { get; private set; }

        public ICommand ResetTotalsCommand { get; private set; }

        public ICommand ClearTotalsCommand { get; private set; }

        public ICommand DetachReattachCommand { get; private set; }

        public bool IsDetached
        {
            get { return m_bIsDetached; }
            private set
            {
                // Raises even when the value is the same. The setter is private, so only
                // DetachReattachCommand changes the flag.
                m_bIsDetached = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsDetached)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private static Row NewRow(string pKey, FormatKind pKind, Func<MeasurementTotalsModel, float> pCurrent, Func<MeasurementTotalsModel, float> pTotal,
            Action<MeasurementTotalsModel> pClearCurrent, Action<MeasurementTotalsModel> pResetTotal)
        {
            return new Row
            {
                Item = new MeasurementItem(pKey, pKey),
                Kind = pKind,
                Current = pCurrent,
                Total = pTotal,
                ClearCurrent = pClearCurrent,
                ResetTotal = pResetTotal
            };
        }

        private void ClearCurrents()
        {
            foreach (Row oRow in m_oRows)
                oRow.ClearCurrent(m_oTotals);
        }

        private void ResetTotals()
        {
            foreach (Row oRow in m_oRows)
                oRow.ResetTotal(m_oTotals);
        }

        /// <summary>
        /// Rebuilds every row whichever property changed; the item setters then raise only for
        /// texts that differ.
        /// </summary>
        private void Refresh()
        {
            foreach (Row oRow in m_oRows)
            {
                oRow.Item.Current = Format(oRow.Kind, oRow.Current(m_oTotals));
                oRow.Item.Total = Format(oRow.Kind, oRow.Total(m_oTotals));
            }
            // The first row in table order with a non-empty total wins. With Length 0 and Area
            // 12.5, the header is "Area" followed by the formatted area.
            Row oFirst = m_oRows.FirstOrDefault(r => r.Item.Total != string.Empty);
            HeaderText = oFirst == null ? string.Empty : oFirst.Item.Title + " " + oFirst.Item.Total;
            // Raised on every refresh, even when the header text is unchanged.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HeaderText)));
        }

        /// <summary>
        /// Distances, areas and volumes take the unit and precision of the measure in force (a
        /// plain number with two places without one); angles are in degrees.
        /// </summary>
        private string Format(FormatKind pKind, float pValue)
        {
            // Exact zero shows as empty, so a cleared value and one never measured look alike;
            // negative and tiny nonzero values still format.
            if (pValue == 0)
                return string.Empty;

            // With no context or no formatter, oMeasure is null and the fallback depends on the
            // culture: 3.14159 shows as "3.14" or "3,14".
            Measure oMeasure = m_oMeasurementContext?.CurrentFormatter;
            switch (pKind)
            {
                case FormatKind.Count:
                    // The cast truncates toward zero; counts start as ints, so no fraction is
                    // lost.
                    return ((int)pValue).ToString(CultureInfo.CurrentCulture);
                case FormatKind.Angle:
                    return pValue.ToString("F2", CultureInfo.CurrentCulture) + "°";
                case FormatKind.Area:
                    return oMeasure != null ? oMeasure.FormatAreaScaled(pValue) : pValue.ToString("F2", CultureInfo.CurrentCulture);
                case FormatKind.Volume:
                    return oMeasure != null ? oMeasure.FormatVolumeScaled(pValue) : pValue.ToString("F2", CultureInfo.CurrentCulture);
                // Distance, the remaining kind, covers Length, Polylength, Perimeter and Radius.
                default:
                    return oMeasure != null ? oMeasure.FormatDistanceScaled(pValue) : pValue.ToString("F2", CultureInfo.CurrentCulture);
            }
        }
    }
}
