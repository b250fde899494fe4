/*
 * Holds the document section of the preferences panel. The three drop-downs for page layout and
 * display modes carry label attributes, while the title and the remaining settings are tagged
 * Ignore. All members are plain auto-properties with no change notification. Nothing here fills
 * the drop-downs, so they stay null until they are assigned from outside.
 */
using SelleTro.Attributes;
using Mirilix.Apple.Resources;
using Mirilix.PDF.User.Preferences;
using Mirilix.PDF.Database;
using VeldaTix;
using Mirilix.Tabs.Properties;
using Mirilix.View.Panels;

namespace PlatformCommon.Preferences
{
	public class DocumentPreferencesBoxModel : ReactorObject, IDocumentPreferencesBoxModel
	{
		#region Constructors

		public DocumentPreferencesBoxModel()
		{
            // Title is taken from the localized resource string when the model is built.
            Title = Resources.StrDocument;
		}

		#endregion
		#region IBoxPanel implementation
		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>The title.</value>
		[Ignore]
		public string Title
		{
			get; set;
		}
		#endregion

		#region IDocumentPreferencesBoxModel implementation

		[Ignore]
		public IDropDownList SaveMode { get; set; }

		[PropertyLabel("Page Layout:")]
		public IDropDownList PageLayout { get; set; }

		[PropertyLabel("Single Display:")]
		public IDropDownList SingleDisplay { get; set; }

		[PropertyLabel("Continuous Display:")]
		public IDropDownList ContinuousDisplay { get; set; }

		[Ignore]
		public float MaximumZoom { get; set; }

		[Ignore]
		public bool RotateAllPagesByDefault { get; set; }

		[Ignore]
		public bool AutoReorderBookmarks { get; set; }

		[Ignore]
		public bool AllowSavingToTempFolder { get; set; }

		[Ignore]
		public bool PromptUserIfFileIsLocked { get; set; }

		[Ignore]
		public bool FindHyperlinksInPDFContent { get; set; }

		[Ignore]
		public bool RememberLastPage { get; set; }

		#endregion
    }
}
