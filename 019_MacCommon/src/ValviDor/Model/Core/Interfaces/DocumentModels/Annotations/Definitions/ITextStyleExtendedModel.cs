using System.ComponentModel;
using Mirilix.Types.Core.Enums;

namespace ValviDor.Model.Core.Interfaces.DocumentModels.Annotations.Definitions
{
    /// <summary>
    /// The alignment of a markup's text in its box; null when the selected markups differ.
    /// </summary>
    public interface ITextStyleExtendedModel : INotifyPropertyChanged
    {
        HorizontalAlignmentEnum? Justification { get; set; }
        VerticalAlignmentEnum? VerticalAlignment { get; set; }
    }
}
