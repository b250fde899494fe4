/*
 * Connects the file-access preferences box to the stored preferences in APreferences.Keg. The
 * constructor copies the stored recent-file count into the box and loads the history-limit list.
 * It then selects the entry matching the stored day limit, binds the list's SelectedIndex to
 * SelectedRecentHistoryLimit and wires the Clear command. Changing the count or the limit writes
 * the preference and calls DoRecentsUpdated on the file-access view model.
 */
using System;
using Mirilix.PDF;
using Mirilix.PDF.User.Preferences;
using VeldaTix;
using Mirilix.Tabs.Properties;

namespace PlatformCommon.Preferences
{
  public class FileAccessPreferencesViewModel: PreferencesPanelViewModel<IFileAccessPreferencesModel>, IFileAccessPreferencesViewModel
  {
	private int m_iSelectedRecentHistoryLimit = -1;

    public FileAccessPreferencesViewModel()
    {
	  Model = new FileAccessPreferencesModel();

	  ThisModel.Box.ItemsInRecentFiles = APreferences.Keg.RecentFileMaxCount;
      ThisModel.Box.RecentHistoryLimit = Mirilix.Framework.Redline.Factory.PreferencesFactory.Utility.GetFileAccessHistoryLimitList();
      // If the stored day limit matches no item, FindIndex yields -1 and that becomes the selected
      // index.
      ThisModel.Box.RecentHistoryLimit.SelectedIndex = GetHistoryLimitIndex(APreferences.Keg.RecentFileMaxDays);
	  
	  Binder.Bind(this, ThisModel.Box.RecentHistoryLimit, this, l => l.SelectedIndex, vm => vm.SelectedRecentHistoryLimit, null, null);
      ThisModel.Box.Clear = ReactorCommand.Create(o => true, Clear);
    }

	public int ItemsInRecentFiles
	{
	  get { return APreferences.Keg.RecentFileMaxCount; }
	  set
	  {
		APreferences.Keg.RecentFileMaxCount = value;
		
		var manager = Mirilix.Framework.Redline.Factory.FileAccessFactory.FileAccessViewModel;
		manager.DoRecentsUpdated();
	  }
	}

    public virtual Int32 SelectedRecentHistoryLimit
    {
	  get { return m_iSelectedRecentHistoryLimit; }
	  set
	  {
		m_iSelectedRecentHistoryLimit = value;

		// The selected index is translated to its day value before it is stored; the preference
		// holds days, not the list position.
		APreferences.Keg.RecentFileMaxDays = GetSelectedHistoryLimit(value);
	
		var manager = Mirilix.Framework.Redline.Factory.FileAccessFactory.FileAccessViewModel;
		manager.DoRecentsUpdated();
      }
    }
		
	/// <summary>
	/// Asks a yes/no question, passing the file-access view model's ClearList to the alert.
	/// </summary>
	public void Clear(Object pParameter)
    {
	  AApplicationBase.Core.PresentAlertViewYesNo(Mirilix.Apple.Resources.Resources.ClearRecentHistory,
                                                  Mirilix.Apple.Resources.Resources.WarnRecentHistoryLost,
		                                          Mirilix.Framework.Redline.Factory.FileAccessFactory.FileAccessViewModel.ClearList);
    }

	private int GetSelectedHistoryLimit(Int32 pIndex)
	{
	  var items = Mirilix.Framework.Redline.Factory.PreferencesFactory.Utility.GetFileAccessHistoryLimitItems();
	  // pIndex must be a valid position in the items the utility returns.
	  return items[pIndex];
	}

	private int GetHistoryLimitIndex(int pLimit)
	{
	  var items = Mirilix.Framework.Redline.Factory.PreferencesFactory.Utility.GetFileAccessHistoryLimitItems();
	  return items.FindIndex(limit => limit == pLimit);
	}
  }
}
