/*
 * Base controller for the left, right and bottom docks. It owns the slider, the dock position and
 * a DockPanelController that holds the dock's contents. It also reads and writes the slider
 * position and collapsed state as XML attributes and hands any nested panel settings to its panel.
 * The cursor defaults to left-right resize over the slider's frame.
 */
using System;
using Mirilix.Framework;
using System.Xml;
using Mac.Common.Dock.Slider;
using System.Xml.Linq;
using Mac.Common.Dock.Nubbie;
using AppKit;
using CoreGraphics;


namespace Mac.Common.Dock
{
	public class DockRoot : DockPanelBase, IUserSettings
	{

		/// <summary>
		/// Attribute names shared by LoadUserSettings and SaveUserSettings, so the two stay in
		/// step.
		/// </summary>
		private const string SLIDER_POSITION = "SliderPosition";
		private const string SLIDER_COLLAPSED = "SliderCollapsed";

		private DockSlider m_oSlider;
		private DockPanelContainer.DockPanelPositionType m_ePosition;
		private DockPanelController m_oPanel;
		/// <summary>
		/// Written as the Name attribute when saving. It stays null until SetIdentity is called.
		/// </summary>
		private String m_sIdentity = null;

		/// <summary>
		/// Makes this instance its own root with no parent. It then creates the panel controller,
		/// whose root and parent are both this instance.
		/// </summary>
		public DockRoot(DockSlider pSlider) : base ()
		{
			this.m_oSlider = pSlider;
			this.DockView.BackgroundColor = Constants.DARK_GREY;
			SetRoot(this, null);
			m_oPanel = new DockPanelController();
			m_oPanel.SetRoot (this, this);
		}

		/// <summary>
		/// With this constructor the slider stays null until the internal Slider setter assigns
		/// one.
		/// </summary>
		public DockRoot () : base ()
		{
			m_oSlider = null;
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			this.DockView.BackgroundColor = Constants.DARK_GREY;
		}

		public DockPanelContainer.DockPanelPositionType Position
		{
			get { return m_ePosition; }
			protected set { m_ePosition = value; }
		}

		public DockSlider Slider
		{
			get { return this.m_oSlider; }
			internal set { m_oSlider = value; }
		}

		public DockPanelController Panel
		{
			get { return this.m_oPanel; }
		}
		
		internal void SetIdentity(String pName)
		{
			m_sIdentity = pName;
		}

		public override void RemoveAll ()
		{
			m_oPanel.RemoveAll ();
		}

		public override NSCursor GetCursor ()
		{
			return NSCursor.ResizeLeftRightCursor;
		}

		public override CGRect GetCursorArea ()
		{
			return m_oSlider.Frame;
		}

		/// <summary>
		/// Matches attributes by local name and ignores any it does not know. The Collapsed setter
		/// raises the collapse or uncollapse event. float.Parse and Boolean.Parse throw on text
		/// they cannot parse. Last, any DockPanel child element is loaded into the existing panel.
		/// </summary>
		public override void LoadUserSettings (XElement pXmlNode)
		{
			foreach (XAttribute xmlAttr in pXmlNode.Attributes ())
			{
				switch (xmlAttr.Name.LocalName)
				{
					case SLIDER_POSITION:
						{
							m_oSlider.Position = float.Parse(xmlAttr.Value);
						}
						break;

					case SLIDER_COLLAPSED:
						{
							m_oSlider.Collapsed = Boolean.Parse(xmlAttr.Value);
						}
						break;
				}
			}

			LoadPanelOfSplitterSettings (pXmlNode, true);
		}

		/// <summary>
		/// Writes a DockRoot element. The slider attributes are included only when a slider exists,
		/// and the panel's own settings are nested inside the element before it is closed.
		/// </summary>
		public override void SaveUserSettings (XmlTextWriter pXmlTextWriter)
		{
			pXmlTextWriter.WriteStartElement ("DockRoot");
			pXmlTextWriter.WriteAttributeString ("Name", m_sIdentity);

			if (null != m_oSlider)
			{
				pXmlTextWriter.WriteAttributeString (SLIDER_POSITION, m_oSlider.Position.ToString());
				pXmlTextWriter.WriteAttributeString (SLIDER_COLLAPSED, m_oSlider.Collapsed.ToString());
			}

			m_oPanel.SaveUserSettings (pXmlTextWriter);

			pXmlTextWriter.WriteEndElement ();
		}

	}
}
