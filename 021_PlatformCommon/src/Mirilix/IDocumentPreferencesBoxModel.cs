/*
 * Box panel model for document preferences. Save mode, page layout and the single and continuous
 * display settings are IDropDownList objects, each holding its items and selected index.
 * MaximumZoom is a float, and the remaining six settings are on/off flags.
 */
using System;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IDocumentPreferencesBoxModel : Mirilix.View.Panels.IBoxPanel, Mirilix.View.Panels.IModel
        {
            Tabs.Properties.IDropDownList SaveMode { get; set; }
            Tabs.Properties.IDropDownList PageLayout { get; set; }
            Tabs.Properties.IDropDownList SingleDisplay { get; set; }
            Tabs.Properties.IDropDownList ContinuousDisplay { get; set; }

            System.Single MaximumZoom { get; set; }

            System.Boolean RotateAllPagesByDefault { get; set; }
            System.Boolean AutoReorderBookmarks { get; set; }
            System.Boolean AllowSavingToTempFolder { get; set; }
            System.Boolean PromptUserIfFileIsLocked { get; set; }
            System.Boolean FindHyperlinksInPDFContent { get; set; }
            System.Boolean RememberLastPage { get; set; }
        }
    }
}
