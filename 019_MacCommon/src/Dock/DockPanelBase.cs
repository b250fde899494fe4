/*
 * Abstract base for dock controllers. Every instance creates a DockPanelView and passes itself as
 * that view's delegate. It also keeps a link to its dock root and its parent panel, which SetRoot
 * assigns. It supplies virtual defaults that subclasses override: no tabs, empty settings load and
 * save, an arrow cursor over the whole view frame. The same root link lets saved splitter settings
 * be applied to the root's existing panel.
 */
using System;
using Mac.Common.Dock.Nubbie;
using System.Xml;
using System.Xml.Linq;
using Mac.Common.Controls;
using Mirilix.Framework;
using AppKit;
using CoreGraphics;

namespace Mac.Common.Dock
{
	public abstract class DockPanelBase : BBViewController, DockPanelView.IDockPanelViewDelegate, IUserSettings
	{

		private DockRoot m_oRoot;
		private DockPanelBase m_oParent;

		public DockPanelBase(CGRect pFrame) : base(pFrame)
		{
			// The view receives this controller as its delegate, so it can call back into this
			// instance.
			this.View = new DockPanelView (pFrame, this);
		}

		public DockPanelBase() : this(CGRect.Empty)
		{
		}

		/// <summary>
		/// DockRoot calls this with (itself, null) for its own instance and with (itself, itself)
		/// for the panel controller it creates.
		/// </summary>
		public virtual void SetRoot(DockRoot pRoot, DockPanelBase pParent)
		{
			m_oRoot = pRoot;
			m_oParent = pParent;
		}

		public virtual Int32 TabCount { get { return 0; } }

		public DockPanelView DockView
		{
			get { return this.View as DockPanelView; }
		}

		public DockRoot Root { get { return m_oRoot; } }

		public DockPanelBase DockParent { get { return m_oParent; } }

		#region IUserSettings implementation

		public virtual void LoadUserSettings (XElement pXmlNode)
		{
		}

		public virtual void SaveUserSettings (XmlTextWriter pXmlTextWriter)
		{
		}

		#endregion

		/// <summary>
		/// Returns the root's existing panel with its settings loaded, but only when a child
		/// DockPanel element exists, reuse is allowed and the root has a panel. In every other case
		/// it returns null. m_oRoot must be set first.
		/// </summary>
		public virtual DockPanelBase LoadPanelOfSplitterSettings(XElement pXmlNode, Boolean pAllowReuse)
		{
			XElement xmlPanel = pXmlNode.Element ("DockPanel");
			if (null != xmlPanel)
			{
				DockPanelBase oPanel = null;
				if (pAllowReuse)
				{
					oPanel = m_oRoot.Panel;
					if (null != oPanel)
					{
						oPanel.LoadUserSettings (xmlPanel);
						return oPanel;
					}
				}
			}
			return null;
		}

		public virtual void RemoveAll()
		{
		}

		public virtual NSCursor GetCursor()
		{
			return NSCursor.ArrowCursor;
		}

		public virtual CGRect GetCursorArea ()
		{
			return View.Frame;
		}
	}
}
