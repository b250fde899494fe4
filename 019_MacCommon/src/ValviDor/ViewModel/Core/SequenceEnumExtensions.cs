using System;
using Mirilix.Types.Core;

namespace ValviDor.ViewModel.Core
{
    /// <summary>
    /// The texts the sequence dialog shows for its styles and reset modes: no translations of them
    /// ship with the program, so each shows its own name.
    /// </summary>
    public static class SequenceEnumExtensions
    {
        public static string ToUIString(this SequenceStyle pStyle)
        {
            return pStyle.ToString();
        }

        public static string ToUIString(this SequenceResetModeEnum pResetMode)
        {
            return pResetMode.ToString();
        }
    }
}
