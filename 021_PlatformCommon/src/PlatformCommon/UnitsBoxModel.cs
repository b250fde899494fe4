using Mirilix.Apple.Resources;
using Mirilix.Tabs.Properties;
using Mirilix.View.Panels;
using SelleTro.Attributes;

namespace PlatformCommon
{
    public interface IUnitsBoxModel : IBoxPanel
    {
        IDropDownList Units { get; set; }
    }

    /// <summary>
    /// Box panel holding the units dropdown. The title comes from resources and is excluded from
    /// property display by Ignore.
    /// </summary>
    public class UnitsBoxModel : IUnitsBoxModel
    {
        /// <summary>
        /// Initializes a new default instance of a view model.
        /// </summary>
        public UnitsBoxModel()
        {
            Title = Resources.StrUnits;
        }

        /// <summary>
        /// Gets or sets the properties within the box
        /// </summary>
        [PropertyLabel("Units:")]
        [PropertySubLabel("Sets units for Grid and Layout")]
        public IDropDownList Units { get; set; }

        /// <summary>
        /// Title of this model
        /// </summary>
        [Ignore]
        public string Title { get; set; }
    }
}
