using System;

namespace Mirilix.IOS.Common.MarkupMode
{
    /// <summary>
    /// A 3-state checkbox CheckState enumeration.
    /// </summary>
    /// <remarks>
    /// Since there is no native support for a 3-state checkbox, this a copy of the MonoMac enum for use in the custom control.
    /// </remarks>
    [Serializable]
    public enum CheckState
    {
        /// <summary>
        /// Check box is checked.
        /// </summary>
        Checked = 0,

        /// <summary>
        /// Check box is unchecked.
        /// </summary>
        Unchecked = 1,

        /// <summary>
        /// Check box is in an unknown state.
        /// </summary>
        Indeterminate = 2,

        /// <summary>
        /// The selection holds both checked and unchecked items; the same state as Indeterminate.
        /// </summary>
        Either = Indeterminate,

        /// <summary>
        /// Check box is hidden.
        /// </summary>
        NotUsed = 3
    }
}
