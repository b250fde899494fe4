/*
 * Tracks one loaded page with its load duration and the time it was last touched, and keeps a
 * running count of loaded items across all instances. Construction and Reload raise that count;
 * Unload and the finalizer lower it.
 */
using System;

using Mirilix.PDF;
using Mirilix.PDB;

using Mirilix.Core.Application;
using ElriLio.UIControls;
using Mirilix.Framework.Framework.DockableWindow;

using Mac.Common.UI.Views;

namespace Mirilix.Framework.Support.PageMan
{
	internal class PageManagerItem {
		private Mirilix.PDF.Page m_oPage;
		private DateTime m_oTimeStamp;
		private TimeSpan m_oLoadTime;
		private bool m_bLoaded;

		/// <summary>
		/// Shared count of items marked loaded; it changes only through the constructor, Unload,
		/// Reload and the finalizer.
		/// </summary>
		public static int LOADED_PAGES = 0;

		internal PageManagerItem(Page pPage, TimeSpan pTimeSpan) {
			m_oPage = pPage;
			m_oTimeStamp = DateTime.Now;
			m_oLoadTime = pTimeSpan;
			m_bLoaded = true;

			LOADED_PAGES++;
		}

		/// <summary>
		/// Lowers the count only if the item is still marked loaded, so an item that was unloaded
		/// first does not lower it a second time here.
		/// </summary>
		~PageManagerItem() {
			if (m_bLoaded) {
				m_bLoaded = false;
				LOADED_PAGES--;
			}
		}

		internal bool Loaded {
			get { return m_bLoaded;}
		}

		internal Page Page {
			get {return m_oPage;}
		}
        
		internal DateTime TimeStamp {
			get {return m_oTimeStamp;}
		}
		internal TimeSpan LoadTime {
			get {return m_oLoadTime;}
		}

		internal void Unload() {
			m_bLoaded = false;
			LOADED_PAGES--;
		}

		
		internal void Reload() {
			LOADED_PAGES++;
			m_bLoaded = true;
		}

		/// <summary>
		/// Resets the timestamp to now, marking the page as recently used.
		/// </summary>
		internal void Update() {
			m_oTimeStamp = DateTime.Now;
		}

		internal void Close() {

		}
	}
}
