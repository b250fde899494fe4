using Mac.Common.Utility;

namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// An item shown with an icon that is loaded as the item is shown.
    /// </summary>
    public interface IIconViewModel
    {
        GenericIconResult Icon { get; }
    }
}
