using System;
using AppKit;
using Foundation;
using Mac.Common.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
    /// <summary>
    /// A drop down button with a <see cref="NSMenuItem"/> for each string in the list.
    /// </summary>
    [Register(nameof(CompareDocumentsPopUpButton))]
    public class CompareDocumentsPopUpButton : ABindableDropdownButton<string>
    {
        #region Constructors

        /// <summary>
        /// Basic constructor
        /// </summary>
        public CompareDocumentsPopUpButton()
        {
        }

        /// <summary>
        /// Constructor used by the obj-c runtime
        /// </summary>
        public CompareDocumentsPopUpButton(IntPtr pIntPtr) : base(pIntPtr)
        {
        }

        /// <summary>
        /// Constructor used by the obj-c runtime
        /// </summary>
        public CompareDocumentsPopUpButton(NSCoder pCoder) : base(pCoder)
        {
        }

        #endregion

        /// <summary>
        /// Each string is used as-is as the menu item title, so duplicate strings show as duplicate
        /// entries.
        /// </summary>
        protected override NSMenuItem CreateMenuItem(string pItem)
        {
            return new NSMenuItem(pItem);
        }
    }
}
