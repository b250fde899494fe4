/*
 * Edits a tool chest sequence through a copy of its settings. The constructor reads style, prefix,
 * suffix, start, increment, reset mode and renumber into fields, and the bound properties change
 * only those fields. Ok writes all of them back in one pass before closing. OK can run only while
 * IsValid holds, and IsValid checks Start and Increment against the same bounds the view reads
 * from the minimum and maximum properties. Enums are cast by numeric value in both directions
 * between the sequence's types and this view model's, so each pair must keep matching values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;
using Mirilix.PDF.Sequences;
using Mirilix.Types.Core;
using PlatformCommon.ToolChest;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core
{
    /// <summary>
    /// Edits a tool chest item's sequence. The dialog starts from the sequence's settings and
    /// writes them back into it only on OK, which needs the start and the increment within their
    /// ranges (a sequence starts at 0 or more and steps by 1 or more); Cancel leaves the sequence
    /// as it was.
    /// </summary>
    public class SequenceViewModel : WindowViewModel, ISequenceViewModel
    {
        /// <summary>
        /// The sequence that Ok writes to; nothing else in this class changes it.
        /// </summary>
        private readonly ToolChestSequence _sequence;
        private SequenceStyle _style;
        private string _prefix;
        private string _suffix;
        private int _start;
        private int _increment;
        private SequenceResetModeEnum _resetMode;
        private bool _renumber;

        #region Instancing methods
        /// <param name="pSequence">The sequence edited.</param>
        /// <param name="pIsNewSequence">True when the sequence is not attached to its item yet (the caller attaches it on OK); it is edited the same way.</param>
        public SequenceViewModel(ToolChestSequence pSequence, bool pIsNewSequence)
        {
            _sequence = pSequence;
            _style = (SequenceStyle)pSequence.Style;
            _prefix = pSequence.Prefix;
            _suffix = pSequence.Suffix;
            _start = pSequence.Start;
            _increment = pSequence.Increment;
            _resetMode = (SequenceResetModeEnum)pSequence.ResetMode;
            _renumber = pSequence.Renumber;

            // The second lambda is the can-execute check, so OK is refused while Start or
            // Increment is out of range.
            OkCommand = new RelayCommand(pArgs => Ok(), pArgs => IsValid);
            CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel));
        }
        #endregion

        #region Properties
        public IEnumerable<SequenceStyle> SequenceStyleOptions
        {
            get { return Enum.GetValues(typeof(SequenceStyle)).Cast<SequenceStyle>(); }
        }

        public SequenceStyle Style
        {
            get { return _style; }
            // SetValue comes from the base class and is used by every editable property here.
            set { SetValue(ref _style, value, nameof(Style)); }
        }

        public string Prefix
        {
            get { return _prefix; }
            set { SetValue(ref _prefix, value, nameof(Prefix)); }
        }

        public string Suffix
        {
            get { return _suffix; }
            set { SetValue(ref _suffix, value, nameof(Suffix)); }
        }

        public int Start
        {
            get { return _start; }
            set { SetValue(ref _start, value, nameof(Start)); }
        }

        public int StartMinimum
        {
            // Start may be 0 but not negative; for example, Start -1 makes IsValid false.
            get { return 0; }
        }

        public int StartMaximum
        {
            get { return int.MaxValue; }
        }

        public int Increment
        {
            get { return _increment; }
            set { SetValue(ref _increment, value, nameof(Increment)); }
        }

        public int IncrementMinimum
        {
            // Increment must be at least 1: 0 keeps OK unavailable while 1 passes.
            get { return 1; }
        }

        public int IncrementMaximum
        {
            get { return int.MaxValue; }
        }

        public IEnumerable<SequenceResetModeEnum> ResetModeOptions
        {
            get { return Enum.GetValues(typeof(SequenceResetModeEnum)).Cast<SequenceResetModeEnum>(); }
        }

        public SequenceResetModeEnum ResetMode
        {
            get { return _resetMode; }
            set { SetValue(ref _resetMode, value, nameof(ResetMode)); }
        }

        public bool Renumber
        {
            get { return _renumber; }
            set { SetValue(ref _renumber, value, nameof(Renumber)); }
        }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }
        #endregion

        #region Private methods
        private bool IsValid
        {
            get
            {
                // Example: Start 0 and Increment 1 pass, while Start 5 with Increment 0 fails on
                // the increment.
                return Start >= StartMinimum && Start <= StartMaximum &&
                    Increment >= IncrementMinimum && Increment <= IncrementMaximum;
            }
        }

        private void Ok()
        {
            // Ok does not check IsValid again; it is reached through OkCommand, whose can-execute
            // guards it.
            _sequence.Style = (SequenceBuilder.SequenceStyle)Style;
            // A null prefix or suffix is stored as an empty string.
            _sequence.Prefix = Prefix ?? string.Empty;
            _sequence.Suffix = Suffix ?? string.Empty;
            _sequence.Start = Start;
            _sequence.Increment = Increment;
            _sequence.ResetMode = (BSISequenceItem.ResetModeEnum)ResetMode;
            _sequence.Renumber = Renumber;
            // Closing comes after every field is written, so whatever handles the OK result sees
            // the updated sequence.
            Close(BBDialogResult.OK);
        }

        #endregion
    }
}
