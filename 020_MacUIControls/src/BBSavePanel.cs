using System;
using AppKit;
using Foundation;

namespace MacUIControls
{
	/// <summary>
	/// The file-save dialog behind IBBSavePanel: each instance wraps a new NSSavePanel and hands
	/// every setting and result straight to it.
	/// </summary>
	public class BBSavePanel : IBBSavePanel
	{
		private NSSavePanel m_oPanel;

		public BBSavePanel()
		{
			m_oPanel = NSSavePanel.SavePanel;
		}

		/// <summary>
		/// A new save panel for each call, so settings never carry over from an earlier dialog.
		/// </summary>
		public static IBBSavePanel SavePanel
		{
			get { return new BBSavePanel(); }
		}

		public string[] AllowedFileTypes
		{
			get { return m_oPanel.AllowedFileTypes; }
			set { m_oPanel.AllowedFileTypes = value; }
		}

		public bool CanCreateDirectories
		{
			get { return m_oPanel.CanCreateDirectories; }
			set { m_oPanel.CanCreateDirectories = value; }
		}

		public bool ExtensionHidden
		{
			get { return m_oPanel.ExtensionHidden; }
			set { m_oPanel.ExtensionHidden = value; }
		}

		public string NameFieldStringValue
		{
			get { return m_oPanel.NameFieldStringValue; }
			set { m_oPanel.NameFieldStringValue = value; }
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

		public string Directory
		{
			get { return m_oPanel.Directory; }
			set { m_oPanel.Directory = value; }
		}

		public string Filename
		{
			get { return m_oPanel.Filename; }
		}

		public nint RunModal()
		{
			return m_oPanel.RunModal();
		}

		public void BeginSheet(NSWindow pWindow, Action<nint> pCompletion)
		{
			m_oPanel.BeginSheet(pWindow, pCompletion);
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
