using System;

using AppKit;

using ElriLio.UIControls;

using Foundation;

namespace Mac.Common
{
    /// <summary>
    /// A dropdown menu button listing plain integer values.
    /// </summary>
    [Register("DefaultValueDropdownButton")]
    public class DefaultValueDropdownButton : ABBStyledDropdownButton<int>
    {
        #region Constructors

        /// <summary>
        /// Creates the control from code.
        /// </summary>
        public DefaultValueDropdownButton () : base(new BBStyledDropdownCell())
        {
        }

        /// <summary>
        /// CONVENTION: Handle initialization from code and from xibs and storyboards and specific parameters
        /// ( NSCoder for example )
        /// </summary>
        /// <param name="pIntPtr">Intptr</param>
        public DefaultValueDropdownButton (IntPtr pIntPtr) : base(pIntPtr)
        {

        }

        /// <summary>
        /// Used when initializing the control from storyboards and xibs.
        /// </summary>
        /// <param name="pCoder">NSCoder</param>
        [Export("initWithCoder:")]
        public DefaultValueDropdownButton ( NSCoder pCoder ) : base(pCoder)
        {
        }

        #endregion

        /// <summary>
        /// Each integer is shown by its plain ToString text, for example 12 becomes "12".
        /// </summary>
        protected override NSMenuItem CreateMenuItem(int pItem)
        {
            return new NSMenuItem(pItem.ToString());
        }
    }
}
