using System;
using AppKit;
using ValviDor.Model.Core.Interfaces;
using Foundation;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
    /// <summary>
    /// A drop down button with a <see cref="NSMenuItem"/> for each <see cref="IComparisonSettingsModel"/> in the list.
    /// </summary>
    [Register(nameof(ComparisonSettingsDropdownButton))]
    public class ComparisonSettingsDropdownButton : ABindableDropdownButton<IComparisonSettingsModel>
    {
        #region Constructors

        /// <summary>
        /// Basic constructor
        /// </summary>
        public ComparisonSettingsDropdownButton()
        {
        }

        /// <summary>
        /// Constructor used by the obj-c runtime
        /// </summary>
        public ComparisonSettingsDropdownButton(IntPtr pIntPtr) : base(pIntPtr)
        {
        }

        /// <summary>
        /// Constructor used by the obj-c runtime
        /// </summary>
        public ComparisonSettingsDropdownButton(NSCoder pCoder) : base(pCoder)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The menu shows the model's Name; a null item throws here, so the bound list must hold no
        /// null entries.
        /// </summary>
        protected override NSMenuItem CreateMenuItem(IComparisonSettingsModel pItem)
        {
            return new NSMenuItem(pItem.Name);
        }

        #endregion
    }
}
