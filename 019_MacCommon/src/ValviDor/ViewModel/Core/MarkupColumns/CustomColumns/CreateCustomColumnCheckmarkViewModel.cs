/*
 * Holds the one option of a checkmark column, the starting CheckmarkValue, and raises its own
 * PropertyChanged event when that value changes. ToString returns the checkmark resource string,
 * so a list that displays items through ToString shows that name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mirilix.Apple.Resources;
using ValviDor.Model.Core.CustomColumns;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.MarkupColumns.CustomColumns
{
    /// <summary>
    /// The options of a checkmark column: whether a new markup starts checked or unchecked.
    /// </summary>
    public class CreateCustomColumnCheckmarkViewModel : ViewModel, ICustomColumnViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts at the enum's zero value, because nothing sets it at construction.
        /// </summary>
        private CustomColumnCheckmark.CheckmarkValue _defaultValue;

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        public IEnumerable<CustomColumnCheckmark.CheckmarkValue> DefaultValueOptionsEnumerable
        {
            // Built from the enum on every read, with all defined values in the order of their
            // numeric values.
            get { return Enum.GetValues(typeof(CustomColumnCheckmark.CheckmarkValue)).Cast<CustomColumnCheckmark.CheckmarkValue>(); }
        }

        public CustomColumnCheckmark.CheckmarkValue DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                if (_defaultValue == value) { return; }
                _defaultValue = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DefaultValue)));
            }
        }
        #endregion

        #region Public methods
        public override string ToString()
        {
            return Resources.StrCheckmark;
        }
        #endregion
    }
}
