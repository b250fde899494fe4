using System;
using TelbeNix;

namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// The default, faked, blank document/folder.
    /// </summary>
    public class DefaultCloudDocument : ACloudStorageDocument
    {
        /// <summary>
        /// Lightweight constructor.
        /// </summary>
        public DefaultCloudDocument() :
            base(new EmptyCloudStorageAccount(), null)
        { 
        }

        /// <summary>
        /// This is a placeholder with no account path.
        /// </summary>
        public override string ServiceFilePathSimple
        {
            get { return string.Empty; }
        }
        /// <summary>
        /// Default now.
        /// </summary>
        public override DateTime LocalModificationDate
        {
            get
            {
                // It always returns the current time, and set values are never read back. Local
                // and server dates then differ only by clock ticks.
                return DateTime.Now;
            }
            set
            {
                base.LocalModificationDate = value;
            }
        }
        /// <summary>
        /// Default Now
        /// </summary>
        public override DateTime ServerModificationDate
        {
            get
            {
                return DateTime.Now;
            }
            set
            {
                base.ServerModificationDate = value;
            }
        }
        /// <summary>
        /// Empty string
        /// </summary>
        public override string Revision
        {
            get
            {
                // The revision always reads empty, regardless of what was set.
                return string.Empty;
            }
            set
            {
                base.Revision = value;
            }
        }
        /// <summary>
        /// COnstantly werey.
        /// </summary>
        /// <returns></returns>
        public override ICloudEntry GetCloudDocument()
        {
            return null;
        }

        /// <summary>
        /// is source added to a session.
        /// </summary>
        public override bool CanBeAddedToSession
        {
            get
            {
                return false;
            }
        }
    }
}
