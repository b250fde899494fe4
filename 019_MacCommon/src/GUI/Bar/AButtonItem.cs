using System;
using Mirilix.Core.Graphics;
using Mirilix.Foundation.Core.ButtonBar;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;

namespace Mac.Common.GUI.Bar
{
	/// <summary>
	/// Base for toolbar buttons. Enabled state follows the feature registered under the item's key,
	/// and clicks run Execute only while enabled.
	/// </summary>
	public abstract class AButtonItem : IButtonItem
    {

        public event EventHandler OnClick;

        private string m_sKey;
        protected BBSizeF m_oSize;
        private Boolean m_bChecked;
        private Boolean m_eCheckState;
        protected IButtonGroup m_oParent;

        /// <summary>
        /// A enum that represents what can happen when an item is set active or inactive.
        /// </summary>
        public enum ActiveReturnVal
        {
            Skip = 0,
            Allow
        }

        /// <summary>
        /// A enum that represents where the execute trigger comes form.
        /// </summary>
        public enum ExecuteModeEnum
        {
            Mouse = 0,
            Keyboard = 1
        }
        public AButtonItem(string pKey)
        {
            m_sKey = pKey;
            m_oSize = BBSizeF.Empty;
            m_bChecked = false;
            m_eCheckState = false;
        }

        #region Properties
        public string Key { get { return m_sKey; } }
        #endregion

        #region Abstract class methods

        public virtual void DoColorUpdate() { }

        public virtual void AttachParent(IButtonGroup pParent)
        {
            m_oParent = pParent;
        }

        public IButtonGroup Parent
        {
            get
            {
                return m_oParent;
            }
        }

        /// <summary>
        /// The size of this <see cref="AButtonItem"/>.
        /// </summary>
        public BBSizeF Size => m_oSize;

        /// <summary>
        /// Whether this <see cref="AButtonItem"/> is enabled.
        /// </summary>
		public virtual bool Enabled
		{
			get
			{
				// The feature is looked up by the item's key; an item without a registered feature
				// is always disabled.
				AFeature oFeature = AApplicationMac.Core.FeatureManager[Key];
				if (oFeature != null)
					return oFeature.Enabled;
				else
					return false;
			}
		}

        /// <summary>
        /// Whether this <see cref="AButtonItem"/> allow hot tracking.
        /// </summary>
        public virtual bool AllowHotTrack => Enabled;

        /// <summary>
        /// Try setting this <see cref="AButtonItem"/> as the active one.
        /// </summary>
        /// <param name="pAlreadyActive">Whether the item is already active.</param>
        /// <param name="pForward">Whether the activation moves forward.</param>
        /// <returns>Whether the item may become active.</returns>
        public virtual ActiveReturnVal TrySetActive(Boolean pAlreadyActive, Boolean pForward)
        {
            // An item that is already active, or disabled, is skipped, so moving the activation
            // lands only on items that can take it.
            if (pAlreadyActive || !Enabled)
                return ActiveReturnVal.Skip;

            return ActiveReturnVal.Allow;
        }

        #endregion

        public bool Checked
        {
            get
            {
                return m_bChecked;
            }
            set
            {
                m_bChecked = value;
            }
        }

        public bool CheckState
        {
            get
            {
                return m_eCheckState;
            }
            set
            {
                // The field is written only when the value differs; an equal value leaves it
                // untouched.
                if(value != m_eCheckState)
					m_eCheckState = value;
            }
        }

        /// <summary>
        /// Paint the button.
        /// </summary>
        /// <param name="pGraphics">The <see cref="CoreGraphics.CGContext"/>of the button.</param>
        /// <param name="pX">The button bouding rectangle.</param>
        /// <param name="pActive">Whether the mouse is hovering over the button.</param>
        internal virtual void Paint(CoreGraphics.CGContext pGraphics, BBRectangleF pX, Boolean pActive)
        {
        }
        #region Mouse Handlers

        internal virtual void DoMouseDown(BBPointF pLocation)
        {
        }

        public virtual void DoMouseUp(BBPointF pLocation)
        {
            // A mouse-up on a disabled button does nothing, so DoExecute overrides never run for
            // an unavailable feature when triggered by the mouse.
            if (Enabled)
                Execute(ExecuteModeEnum.Mouse);
        }

        protected void PerformClick()
        {
            // OnClick is raised only through PerformClick; Execute does not raise it, so
            // subclasses decide when listeners are notified.
            if (OnClick != null)
                OnClick(this, EventArgs.Empty);
        }

        public virtual void DoMouseMove(BBPointF pLocation)
        {
        }

        #endregion

        /// <summary>
        /// Whether the dropdown opens on a down arrow key.
        /// </summary>
        public virtual bool ExecuteOnArrowDown => false;

        #region Execution

        /// <summary>
        /// Called when a tool need to be executed.
        /// </summary>
        /// <param name="pMode"> The type of trigger that caused the execution.</param>
        public void Execute(ExecuteModeEnum pMode)
        {
            // This is the single entry point for running a tool; subclasses supply the behaviour
            // by overriding DoExecute.
            DoExecute(pMode);
        }

        /// <summary>
        /// The actual method that performs the operation when a tool is activated.
        /// </summary>
        /// <param name="pMode">The type of trigger that caused the execution.</param>
        protected virtual void DoExecute(ExecuteModeEnum pMode)
        {
        }

        #endregion

        #region ToolTip

        /// <summary>
		/// Gets whether the dock should close when the user clicks this button.
		/// </summary>
		protected virtual bool CloseDockOnClick => false;

        /// <summary>
		/// The tool's tooltip. None by default; button implementations can override it.
		/// </summary>
        public virtual string ToolTip => null;
        #endregion

    }
}
