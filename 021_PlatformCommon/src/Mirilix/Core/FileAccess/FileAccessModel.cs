using System.Collections.Generic;
using Mirilix.Foundation;
using Mirilix.Foundation.Core.FileAccess;

namespace Mirilix.Core.FileAccess
{
    /// <summary>
    /// Model behind the recents list: Update reads the recent items from the file access view
    /// model, newest first, the order the view model sorts recents in by default.
    /// </summary>
    public class FileAccessModel : IFileAccessModel
    {
        private IFileAccessViewModel m_oViewModel;
        private List<IRecentItem> m_oRecents = new List<IRecentItem>();

        public FileAccessModel(IFileAccessViewModel pViewModel)
        {
            m_oViewModel = pViewModel;
        }

        public string Title
        {
            get { return Mirilix.Apple.Resources.Resources.StrRecents; }
        }

        public int Count
        {
            get { return m_oRecents.Count; }
        }

        public List<IRecentItem> Recents
        {
            get { return m_oRecents; }
        }

        public void Update()
        {
            bool bRefreshed;
            m_oRecents = m_oViewModel.GetRecent(RecentFileSortType.byDate, out bRefreshed) ?? new List<IRecentItem>();
        }
    }
}
