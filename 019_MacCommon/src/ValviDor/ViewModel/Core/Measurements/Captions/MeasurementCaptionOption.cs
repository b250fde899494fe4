using System.Linq;
using Mirilix.Core.Application.Annotations;
using Mirilix.Tabs.Properties;

namespace ValviDor.ViewModel.Core.Measurements.Captions
{
    /// <summary>
    /// One measurement a markup's caption can list, an item of the Properties tab's caption list. Ticked
    /// or cleared, the measurements ticked in its list are the markups' caption measurements, written
    /// through the provider as one change.
    /// </summary>
    public class MeasurementCaptionOption : ICaptionOption
    {
        private readonly IMultiSelectListItem _item;
        private readonly IToggledMultiSelectList _list;
        private readonly IAnnotationPropertyProvider _provider;

        public MeasurementCaptionOption(IMultiSelectListItem pItem, IToggledMultiSelectList pList, IAnnotationPropertyProvider pProvider)
        {
            _item = pItem;
            _list = pList;
            _provider = pProvider;
        }

        public string Title => _item.Title;

        public bool Enabled => _item.Enabled;

        public bool? Selected
        {
            get { return _item.Selected; }
            set
            {
                if (value == null || value == _item.Selected)
                    return;
                _item.Selected = value.Value;
                _provider.MeasurementTypes = _list.Items.Where(i => i.Selected).Aggregate(0u, (lTypes, i) => lTypes | i.Id);
            }
        }
    }
}
