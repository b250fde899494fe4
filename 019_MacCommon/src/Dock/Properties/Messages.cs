/*
 * Declares interface contracts with no implementations, plus one enum, spread over several
 * namespaces. There is a panel that exposes its child view and can lay out and load its controls,
 * and a platform factory that extends the common one with feature and bar-manager creation. A
 * button-bar source and a menu factory supply groups, menus and menu items. Tool-strip items
 * report their frame, enabled state and redraw flag, and view containers report whether they are
 * split.
 */
using System.Collections.Generic;
using Foundation;

namespace Mac.Common.Dock.Properties
{
    public interface IPanelControl
    {
        PanelChildView Control { get; }
        void LayoutControls();
        void Load();
    }
}
namespace Mac.Common.Factory
{
    /// <summary>
    /// Inherits every member of the common factory and adds two creators of its own.
    /// </summary>
    public interface IPlatformClassFactory : PlatformCommon.IPlatformCommonFactory
    {
        Mirilix.PDF.Framework.User.AFeatures CreateFeatures();
        Mirilix.Foundation.Core.ButtonBar.IBarManager CreateBarManager();
    }
}
namespace Mac.Common.GUI.Bar
{
    public interface IButtonBarSource {

        /// <summary>
        /// Takes the bar manager as a parameter and returns the groups as a mutable List.
        /// </summary>
        List<Mirilix.Foundation.Core.ButtonBar.IButtonGroup> GetTabGroups(Mirilix.Foundation.Core.ButtonBar.IBarManager pManager);
        void PopulateGroup(Mirilix.Foundation.Core.Features.IFeatureManager pFm, Mirilix.Foundation.Core.ButtonBar.IButtonGroup pGroup);
    }
}
namespace Mac.Common.GUI.Menus
{
    public interface IMenuManager
    {
        Mirilix.Framework.Menu.IMenu CreateMenu(string pTitle);
        Mirilix.Framework.Menu.IMenuWindow CreateDropDownMenu();
        Mirilix.Framework.Menu.IMenuWindow CreateAnnotationContextMenu();
        Mirilix.Framework.Menu.IMenuWindow CreatePageContextMenu();
        Mirilix.Framework.Menu.IMenuWindow CreateTextContextMenu();

        List<Mirilix.Framework.Menu.IMenuItem> GetStatusMenuItems();
        Mirilix.Framework.Menu.IMenuItem GetLayerMenuItem();
        Mirilix.Framework.Menu.IMenuItem GetSetStatusMenuItem();

        Mirilix.Framework.Menu.IMenuWindow CreateDocumentTabContextMenu();
        Mirilix.Framework.Menu.IMenuWindow CreateThumbnailContextMenu();
        Mirilix.Framework.Menu.IMenuWindow CreateLayerTabContextMenu();

        Mirilix.Framework.Menu.IMenuWindow CreateLayerMarkupListMenu();
    }
}
namespace Mac.Common.GUI.Toolbars
{
    /// <summary>
    /// Default numbering runs from Left at zero through DownRight at four.
    /// </summary>
    public enum TriangleDirectionEnu
    {
        Left,
        Right,
        Up,
        Down,
        DownRight
    }
}
namespace Mac.Common.ToolStrip
{
    public interface IToolStripItem
    {
        CoreGraphics.CGRect Frame { get; }

        bool Enabled { get; set; }

        /// <summary>
        /// Both a getter and a setter are part of the contract, unlike Frame.
        /// </summary>
        bool NeedsDisplay { get; set; }

        void RefreshState();
    }
}
namespace Mac.Common.Windows.View
{
    public interface IViewContainer
    {
        /// <summary>
        /// Read-only, so this contract offers no way to change the split.
        /// </summary>
        bool IsSplit { get; }
    }
}
