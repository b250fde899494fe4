using System;
using System.Collections.Generic;
using System.Windows.Input;
using Mirilix.Types.Core;

namespace ValviDor.ViewModel.Core.Interfaces
{
    /// <summary>
    /// The sequence dialog: how a tool numbers the markups it places (style, prefix, suffix, start,
    /// increment, when numbering starts again, whether markups are renumbered when one is deleted).
    /// </summary>
    public interface ISequenceViewModel : IViewModel
    {
        IEnumerable<SequenceStyle> SequenceStyleOptions { get; }

        SequenceStyle Style { get; set; }

        string Prefix { get; set; }

        string Suffix { get; set; }

        int Start { get; set; }

        int StartMinimum { get; }

        int StartMaximum { get; }

        int Increment { get; set; }

        int IncrementMinimum { get; }

        int IncrementMaximum { get; }

        IEnumerable<SequenceResetModeEnum> ResetModeOptions { get; }

        SequenceResetModeEnum ResetMode { get; set; }

        bool Renumber { get; set; }

        ICommand OkCommand { get; }

        ICommand CancelCommand { get; }
    }
}
