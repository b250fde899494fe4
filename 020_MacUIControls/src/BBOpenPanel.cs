using System;
using AppKit;
using Foundation;

namespace MacUIControls
{
	/// <summary>
	/// The file-open dialog behind IBBOpenPanel: each instance wraps a new NSOpenPanel and hands
	/// every setting and result straight to it.
	/// </summary>
	public class BBOpenPanel : IBBOpenPanel
	{
		private NSOpenPanel m_oPanel;

		public BBOpenPanel()
		{
			m_oPanel = NSOpenPanel.OpenPanel;
		}

		/// <summary>
		/// A new open panel for each call, so settings never carry over from an earlier dialog.
		/// </summary>
		public static IBBOpenPanel OpenPanel
		{
			get { return new BBOpenPanel(); }
		}

		public string[] AllowedFileTypes
		{
			get { return m_oPanel.AllowedFileTypes; }
			set { m_oPanel.AllowedFileTypes = value; }
		}

		public bool AllowsMultipleSelection
		{
			get { return m_oPanel.AllowsMultipleSelection; }
			set { m_oPanel.AllowsMultipleSelection = value; }
		}

		public bool CanCreateDirectories
		{
			get { return m_oPanel.CanCreateDirectories; }
			set { m_oPanel.CanCreateDirectories = value; }
		}

		public bool CanChooseDirectories
		{
			get { return m_oPanel.CanChooseDirectories; }
			set { m_oPanel.CanChooseDirectories = value; }
		}

		public bool CanChooseFiles
		{
			get { return m_oPanel.CanChooseFiles; }
			set { m_oPanel.CanChooseFiles = value; }
		}

		public string Title
		{
			get { return m_oPanel.Title; }
			set { m_oPanel.Title = value; }
		}

		public string Prompt
		{
			get { return m_oPanel.Prompt; }
			set { m_oPanel.Prompt = value; }
		}

		public nint RunModal()
		{
			return m_oPanel.RunModal();
		}

		public NSUrl[] Urls
		{
			get { return m_oPanel.Urls; }
		}

		public NSUrl Url
		{
			get { return m_oPanel.Url; }
		}

		public NSUrl DirectoryUrl
		{
			get { return m_oPanel.DirectoryUrl; }
			set { m_oPanel.DirectoryUrl = value; }
		}
	}
}
