/*
 * Holds the file-access preferences box: a recent-files count that raises change notification
 * through RaiseAndSetIfChanged, a history-limit drop-down and a clear command. Attributes label
 * the fields and limit the count to 0 through Int32.MaxValue in steps of 1, and Title is marked
 * Ignore.
 */
using System;
using SelleTro.Attributes;
using Mirilix.PDF.User.Preferences;
using System.Windows.Input;
using Mirilix.Tabs.Properties;
using static Mirilix.Framework.Redline;
using VeldaTix;

namespace PlatformCommon.Preferences
{
  public class FileAccessPreferencesBoxModel : ReactorObject, IFileAccessPreferencesBoxModel
  {
	private int m_fItemsInRecentFiles;

    public FileAccessPreferencesBoxModel()
    {
	  Title = Mirilix.Apple.Resources.Resources.StrFileAccess;
    }
		
    [Ignore]
    public string Title { get; set; }

	[PropertyLabel("Items in Recent Files:")]
	[Increment(MaxValue = (float)Int32.MaxValue, MinValue = 0, Increment = 1)]
    public int ItemsInRecentFiles
	{
	  get { return m_fItemsInRecentFiles; }
	  set { this.RaiseAndSetIfChanged(ref m_fItemsInRecentFiles, value); }
	}
		
	[PropertyLabel("Recent history limit:")]
    public IDropDownList RecentHistoryLimit { get; set; }
		
    public ICommand Clear { get; set; }
  }
}
