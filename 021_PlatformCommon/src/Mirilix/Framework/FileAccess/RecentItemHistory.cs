/*
 * A single access record shown as a history item. Name, path and the other file data come from the
 * IRecentFile behind the stored IRecentFileAccess. The access id supplies the date, and each
 * record counts as one access.
 */
using System;

using Mirilix.Foundation.Core;
using Mirilix.Foundation.Core.FileAccess;

namespace Mirilix.Framework.FileAccess
{
    public class RecentItemHistory : RecentItemFile, Foundation.Core.FileAccess.IRecentItemHistory
    {
        #region C O N S T R U C T O R

        public RecentItemHistory()
        {
        }

        /// <summary>
        /// The parameterless constructor leaves the record null; RecentFileAccess must be set
        /// before any property is read.
        /// </summary>
        public RecentItemHistory(IRecentFileAccess pRecentFileAccess)
        {
            m_oEntityObject = pRecentFileAccess;
        }

        #endregion

        #region P R O P E R T I E S

        public IRecentFileAccess RecentFileAccess
        {
            private get { return m_oEntityObject as IRecentFileAccess; }
            set { m_oEntityObject = value; }
        }

        public override IRecentFile RecentFile
        {
            get { return RecentFileAccess.RecentFile; }
            // Assignments are ignored; the file always comes from the access record.
            set { }
        }

        public override string Name
        {
            get { return RecentFileAccess.RecentFile.sFileName; }
        }

        public override string Path
        {
            get { return RecentFileAccess.RecentFile.sPath; }
        }

        public override DateTime LastAccessDate
        {
            // The access id is used as the DateTime tick count.
            get { return new DateTime(RecentFileAccess.iAccessID); }
        }

        public override int AccessCount => 1;

        #endregion
    }
}
