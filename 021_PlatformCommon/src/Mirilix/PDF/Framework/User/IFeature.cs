/*
 * A feature is a named command with an icon whose enabled, locked, visible and selected flags go
 * with the menu items it builds; a feature group also builds drop-down windows with separators.
 * IDatabaseDescriptor carries a database location.
 */
using System;
using Mirilix.Framework.Menu;

namespace Mirilix.PDF.Framework.User
{
    public enum FeatureToolbarType
    {
        None,
        Toggle,
        /// <summary>
        /// The older spellings of None that some features still pass.
        /// </summary>
        kFeatureToolbarType_None = None,
        ToolbarNone = None,
        Disabled,
        Action,
        Auxiliary,
        Secondary,
        Tool,
        Toontext,
        ViewMode,
        FILE
    }

    public interface IDatabaseDescriptor
    {
        string Location { get; }
    }

    public interface IFeature
    {
        string ImagePath { get; set; }

        string DisplayString { get; set; }

        string Key { get; set; }

        bool Enabled { get; set; }

        bool Locked { get; set; }

        FeatureToolbarType ButtonType { get; set; }

        void SetEnabled(bool pEnabled);

        IMenuItem BuildMenuItem(object pParameter);

        IMenuItem BuildMenuItem();

        IMenuItem BuildMenuItemAllowInvisible();

        bool Visible { get; set; }

        bool Selected { get; set; }

        /// <summary>
        /// Matches the EventHandler signature, so it can be passed as a menu item action.
        /// </summary>
        void Execute(object sender, EventArgs e);
    }

    public interface IFeatureGroup : IFeature
    {
        IMenuWindow BuildDropDown(object pParameter, bool pAllowInvisible);

        IMenuWindow BuildDropDown();

        /// <summary>
        /// Takes any number of positions as a params array.
        /// </summary>
        void SetSeparatorLocations(params int[] pLocations);
    }
}
