using System;
using Mirilix.Types.Core;

namespace ValviDor.ViewModel.Core
{
    /// <summary>
    /// The dropdown title of a sequence style, and back.
    /// </summary>
    public class SequenceStyleValueConverter : EnumUIStringConverter<SequenceStyle>
    {
        protected override string ToUIString(SequenceStyle pValue)
        {
            return pValue.ToUIString();
        }
    }
}
