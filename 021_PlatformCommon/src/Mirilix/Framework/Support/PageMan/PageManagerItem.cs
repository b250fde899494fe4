using System;
using Mirilix.PDF;

namespace Mirilix.Framework.Support.PageMan
{
    /// <summary>
    /// Tracks one page with its last access time and load duration, and keeps the shared
    /// LOADED_PAGES count in step with the loaded flag.
    /// </summary>
    public class PageManagerItem
    {
        /// <summary>
        /// Number of loaded pages
        /// Used internaly for performance testing
        /// </summary>
        public static int LOADED_PAGES = 0;

        /// <summary>
        /// Holds a reference to the document page
        /// </summary>
        private Page m_oPage;

        /// <summary>
        /// Holds the last time the page was accessed
        /// </summary>
        private DateTime m_oTimeStamp;

        /// <summary>
        /// Holds the time that was amount it took to load the page
        /// </summary>
        private TimeSpan m_oLoadTime;

        /// <summary>
        /// Is the page loaded or has it been purged
        /// </summary>
        private bool m_bLoaded;

        /// <summary>
        /// A new item counts as loaded and its access time starts now.
        /// </summary>
        public PageManagerItem( Page pPage, TimeSpan pTimeSpan )
        {
            m_oPage = pPage;
            m_oTimeStamp = DateTime.Now;
            m_oLoadTime = pTimeSpan;
            m_bLoaded = true;
            LOADED_PAGES++;
        }

        /// <summary>
        /// The count is decremented only while the item is still marked loaded, so an Unload
        /// followed by finalization removes the page from the count just once.
        /// </summary>
        ~PageManagerItem( )
        {
            if ( m_bLoaded )
            {
                m_bLoaded = false;
                LOADED_PAGES--;
            }
        }

        /// <summary>
        /// Get whether the page is loaded or purged
        /// </summary>
        public bool Loaded
        {
            get
            {
                return m_bLoaded;
            }
        }

        /// <summary>
        /// Get access to the page reference
        /// </summary>
        public Page Page
        {
            get
            {
                return m_oPage;
            }
        }

        /// <summary>
        /// Get access to the time stamp
        /// </summary>
        public DateTime TimeStamp
        {
            get
            {
                return m_oTimeStamp;
            }
        }

        /// <summary>
        /// Get access to the load time
        /// </summary>
        public TimeSpan LoadTime
        {
            get
            {
                return m_oLoadTime;
            }
        }

        /// <summary>
        /// Support for page purging
        /// </summary>
        public void Unload( )
        {
            // Neither Unload nor Reload checks the current state, so calls must alternate or the
            // count drifts. For example, two Unload calls lower it by 2.
            m_bLoaded = false;
            LOADED_PAGES--;
        }

        /// <summary>
        /// Support for page reloading
        /// </summary>
        public void Reload( )
        {
            LOADED_PAGES++;
            m_bLoaded = true;
        }

        /// <summary>
        /// Support for page update
        /// </summary>
        public void Update( )
        {
            // Refreshes only the access time. The loaded state and the count are left unchanged.
            m_oTimeStamp = DateTime.Now;
        }

        /// <summary>
        /// Support for manual cleanup
        /// </summary>
        public void Close( )
        {
            // All close logic is handled in the destructor
        }
    }
}
