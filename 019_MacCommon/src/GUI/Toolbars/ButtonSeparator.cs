/*
 * Holds a fixed-width gap or a space-filling expander between toolbar buttons. On attach it takes
 * the bar's preferred height and a default width, and UpdateWidth later changes the width while
 * keeping that height.
 */
using System;
using Mac.Common.GUI.Bar;
using Mac;
using Mac.Common.Application;
using Mirilix.Foundation.Core.ButtonBar;
using Mirilix.Core.Graphics;

namespace Mac.Common.GUI.Toolbars
{
	public class ButtonSeparator : AButtonItem
	{
		#region Statics

		/// <summary>
		/// This is the default width of a separator until UpdateWidth replaces it.
		/// </summary>
		public const int SEPARATOR_WIDTH = 36;

		#endregion
		
		#region Fields
		
		Boolean m_bExpander;
		
		#endregion
		
		#region Constructors
		
		public ButtonSeparator() : this(false)
		{
		}
		
		public ButtonSeparator(Boolean pExpander) : base(String.Empty)
	    {
			// The flag is only stored here; this class does nothing else with it.
			m_bExpander = pExpander;
		}

		public override void AttachParent(IButtonGroup pParent)
		{
			base.AttachParent(pParent);
			ButtonBar oBar = (ButtonBar)m_oParent.ButtonBar;
			m_oSize = new BBSizeF(SEPARATOR_WIDTH, oBar.PreferredHeight);
		}
		
		#endregion

		#region Properties

		/// <summary>
		/// Expanders are the space filling buttonbars that push stuff to the middle of the bar.
		/// </summary>
		public Boolean Expander
		{
			get { return m_bExpander; }
			set { m_bExpander = value; }
		}
		#endregion
		
		#region Methods
		
		public void UpdateWidth(float pWidth)
		{
			// Only the width changes, so UpdateWidth gives correct sizes only after AttachParent
			// has set the height.
			m_oSize = new BBSizeF(pWidth, m_oSize.Height);
		}
		#endregion
    }
}
