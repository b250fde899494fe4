/*
 * Holds the general section of the preferences panel: a labelled toggle for the default PDF
 * viewer, a command button that resets hidden messages, and a tab-truncation drop-down. The title
 * is read from resources at construction and tagged Ignore.
 */
using SelleTro.Attributes;
using Mirilix.PDF.User.Preferences;
using VeldaTix;
using Mirilix.Tabs.Properties;
using Mirilix.View.Panels;
using Mirilix.Apple.Resources;
using System.Windows.Input;

namespace PlatformCommon.Preferences
{
	public class GeneralPreferencesBoxModel : ReactorObject, IGeneralPreferencesBoxModel
	{
        #region Member Variables
		private bool m_bDefaultPDFViewer;
        #endregion Member Variables

        #region Constructors

        public GeneralPreferencesBoxModel()
        {
            Title = Resources.StrGeneral;
        }

        #endregion

        #region IBoxPanel implementation
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        [Ignore]
        public string Title { get; set; }
        #endregion

        #region IGeneralPreferencesBoxModel implementation

        [PropertyLabel("Set As Default PDF Viewer")]
        public bool SetAsDefaultPDFViewer
		{
			get
			{
				return m_bDefaultPDFViewer;
			}
			set
			{
				// This is the only property with a backing field; writes go through the
				// ReactorObject base's RaiseAndSetIfChanged rather than a plain assignment.
				this.RaiseAndSetIfChanged(ref m_bDefaultPDFViewer, value);
			}
		}

		[Command(DisplayText = "Reset Hidden Messages")]
		public ICommand ResetHiddenMessages { get; set; }

		[PropertyLabel("Tab Truncation")]
		public IDropDownList TabTruncation { get; set; }
		#endregion
	}
}
