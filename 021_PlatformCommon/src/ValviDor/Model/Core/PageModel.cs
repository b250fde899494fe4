using Mirilix.PDF;
using PlatformCommon;
using PlatformCommon.Input.Measurement;
using ValviDor.Model.Core.Interfaces.ApplicationModels;

namespace ValviDor.Model.Core
{
    /// <summary>
    /// A page and the scale saved in it: the measure of its whole-page viewport, the same place
    /// the measurement manager reads and writes the active page's scale.
    /// </summary>
    public class PageModel : IPageModel
    {
        private readonly Page _page;

        public PageModel(Page pPage, int pIndex)
        {
            _page = pPage;
            Index = pIndex;
        }

        public int Index { get; private set; }

        /// <summary>
        /// Null when the page has no scale of its own. Setting a scale writes it into the page in
        /// one transaction, making the whole-page viewport when the page has none; null is not
        /// written.
        /// </summary>
        public Scale XScale
        {
            get
            {
                if (_page.ViewPortWholePage == null || _page.ViewPortWholePage.Measure == null) { return null; }
                return AApplicationBase.Core.MeasurementManager.MeasureUnitManager.GetScaleFromMeasure(_page.ViewPortWholePage.Measure);
            }
            set
            {
                if (value == null) { return; }
                AApplicationBase.Core.MeasurementManager.StoreScaleInPage(_page, value.BaseUnits, value.TargetUnits, value.BaseScale, value.TargetScale, value.TargetUnits.Precision);
            }
        }
    }
}
