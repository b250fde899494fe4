using System;
using Mirilix.Types.Core;

namespace ValviDor.ViewModel.Core
{
    /// <summary>
    /// The dropdown title of a sequence reset mode, and back.
    /// </summary>
    public class SequenceResetModeValueConverter : EnumUIStringConverter<SequenceResetModeEnum>
    {
        protected override string ToUIString(SequenceResetModeEnum pValue)
        {
            return pValue.ToUIString();
        }
    }
}
