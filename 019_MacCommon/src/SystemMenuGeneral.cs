/*
 * Rebuilds the macOS main menu bar from its template: it translates the standard titles, removes
 * template items the app does not use, adds the Document, Markup and Measure menus, and attaches
 * items to features held by the app's FeatureManager. Lookups go by title, either an exact
 * top-level title or a substring of an item title, so titles must be translated before any later
 * step searches for them. Items created or retargeted here use this NSObject as their target. Each
 * selector is exported by a small handler that forwards to a feature's HandleClickEvent, and
 * ValidateUserInterfaceItem enables or disables the items from the same features' Enabled flags.
 * The fields hold the Preferences dialog, created on first use, and the Full Screen and
 * registration items, whose titles change when window and registration events fire.
 */
using System;
using System.Runtime;
using System.Linq;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.EventsCore;
using Mirilix.Core.PDF.User;
using Mirilix.Framework.Menu;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Engine;
using Mirilix.PDF.Framework;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF.User;
using Mirilix.PDF.User.Preferences;
using Mirilix.Studio.Client.SDK;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using Mac.Common.GUI.Bar;
using Mac.Common.Menu;
using MacUIControls;
using ObjCRuntime;
using static Mirilix.Apple.Resources.Resources;

namespace Mac.Common
{
    public class SystemMenuGeneral : NSObject
    {
        #region Constants

        #region Index Constants

        /// <summary>
        /// Indexes into the main menu bar's top-level items, read through NSMenu.ItemAt, so each
        /// value is valid only for the bar's layout at the moment it is used.
        /// </summary>
        public const int APPLICATION_MENU_ITEM_INDEX = 0;
        public const int FILE_MENU_ITEM_INDEX = 1;
        public const int EDIT_MENU_ITEM_INDEX = 2;
        /// <summary>
        /// Read only in SetupHelpMenu, which UpdateMenu calls after the Document, Markup and
        /// Measure insertions and after the Format menu is removed, so the index counts the bar in
        /// that state.
        /// </summary>
        public const int HELP_MENU_ITEM_INDEX = 8;

        #endregion

        #region Selector Constants

        /// <summary>
        /// Objective-C selector names exported by the handler methods below and matched in
        /// ValidateUserInterfaceItem. They have no trailing colon, so they differ from AppKit's
        /// standard responder actions such as "cut:", which PerformOnFirstResponder uses instead.
        /// </summary>
        public const string PrefSelector = "launchPrefs";
        public const string PrintSelector = "print";
        public const string NewSelector = "newDoc";
        public const string CloseSelector = "closeTab";
        public const string OpenSelector = "openDoc";
        public const string SaveSelector = "save";
        public const string SaveAsSelector = "saveas";
        public const string UndoSelector = "undo";
        public const string RedoSelector = "redo";
        public const string CutSelector = "cut";
        public const string CopySelector = "copy";
        public const string PasteSelector = "paste";
        public const string DeleteSelector = "delete";
        public const string SelectAllSelector = "selectAll";
        public const string HelpSelector = "help";

        #endregion

        #region Menu Item Title Constants

        /// <summary>
        /// Readonly instance field, read from the resource string when the object is constructed
        /// rather than on each use.
        /// </summary>
        public readonly string PREFERENCES_MENU_ITEM_TITLE = StrPreferencesEllipsis;

        #endregion

        #endregion

        /// <summary>
        /// Created on the first LaunchPreferences call and kept, so later calls show the same
        /// dialog and view model.
        /// </summary>
        private PreferencesDialog _preferencesDialog;
        /// <summary>
        /// Kept so the full-screen window event handlers can swap its title between the enter and
        /// exit strings.
        /// </summary>
        private NSMenuItem _fullScreenItem;
        /// <summary>
        /// Kept so HandleRegisteredChanged can retitle the registration item after SetupHelpMenu
        /// has placed it.
        /// </summary>
        private NSMenuItem _registerItem;

        /// <summary>
        /// Subscribes as soon as the object exists, before UpdateMenu has run, so a modal panel
        /// that ends early still triggers an Edit menu pass.
        /// </summary>
        public SystemMenuGeneral()
        {
            BBPanel.ModalEnded += BBPanel_ModalEnded;
        }

        /// <summary>
        /// Reapplies the Edit menu's removals, targets and extra items each time a modal panel
        /// closes. This is safe to repeat because RemoveSubItem does nothing for missing titles,
        /// AddSubItem skips titles already present, and the Select submenu is guarded by a lookup.
        /// </summary>
        private void BBPanel_ModalEnded(object sender, EventArgs e)
        {
            SetupEditMenu();
        }

        /// <summary>
        /// Order matters. Titles are translated before the File, Edit, View, Window and Help menus
        /// are looked up by their translated names. Document, Markup and Measure are then inserted
        /// at fixed positions 5, 6 and 7, which puts Help at position 8 as HELP_MENU_ITEM_INDEX
        /// expects. Calling this more than once adds the new menus and event subscriptions a second
        /// time.
        /// </summary>
        public void UpdateMenu()
        {
            // Runs before translation. It searches the application menu by the English substring
            // "Preferences" and replaces the title with the translated one.
            SetupPreferencesMenuItem();
            // Every later step finds File, Edit, View, Window and Help by their translated titles,
            // so this call must come first.
            LocalizeOSXMenuItems();

            // Reads the application menu's current title so the title-based AddSubItem can find
            // it. Check for Updates goes in at position 1 of that menu.
            var menuitem = NSApplication.SharedApplication.MainMenu.ItemAt(APPLICATION_MENU_ITEM_INDEX).Title;
            AddSubItem(menuitem, "CheckForUpdates", 1);
            SetupFileMenu();
            SetupEditMenu();
            SetupDocumentMenu();
            SetupMarkupMenu();
            SetupMeasureMenu();

            // Uses an exact top-level title match and does nothing if no Format menu exists.
            RemoveMenu("Format");

            SetupViewMenu();
            SetupWindowMenu();
            SetupHelpMenu();

            // Each call adds another subscription, so every document switch then records the
            // recent document once per subscription.
            PDFFactory.Worker.GetEvents().GetEvent<Mirilix.Core.Application.EventsCore.DocumentContextSwitch>().Subscribe(HandleOnDocumentContextSwitch, null);
        }


        /// <summary>
        /// The five top-level lookups use the template's English titles and need every menu to
        /// exist, because SetLocalizedMenuTitle dereferences the lookup result without checking it.
        /// The sub-item renames use substring matching and skip titles they do not find.
        /// </summary>
        private void LocalizeOSXMenuItems()
        {
            SetLocalizedMenuTitle("File", StrFile);
            SetLocalizedMenuTitle("Edit", StrEdit);
            SetLocalizedMenuTitle("View", StrFeatureView);
            SetLocalizedMenuTitle("Window", StrFeatureWindow);
            SetLocalizedMenuTitle("Help", StrFeatureHelp);

            // Reads the application menu's title by position, because its template title is not
            // one of the translated strings used elsewhere.
            var first = NSApplication.SharedApplication.MainMenu.ItemAt(APPLICATION_MENU_ITEM_INDEX).Title;
            SetLocalizedSubMenuTitle(first, "About Revu", StrAboutRevu);
            SetLocalizedSubMenuTitle(first, "Services", StrServices);
            SetLocalizedSubMenuTitle(first, "Hide Revu", StrHideRevu);
            SetLocalizedSubMenuTitle(first, "Hide Others", StrHideOthers);
            SetLocalizedSubMenuTitle(first, "Show All", StrShowAll);
            SetLocalizedSubMenuTitle(first, "Quit Revu", StrQuitRevu);

            // File is already retitled by this point, so its submenu is found under the translated
            // title.
            SetLocalizedSubMenuTitle(StrFile, "Open Recent", StrOpenRecent);

            // Same as the File case: the Window menu is looked up by the translated title set a
            // few lines above.
            SetLocalizedSubMenuTitle(StrFeatureWindow, "Zoom", StrZoom);
            SetLocalizedSubMenuTitle(StrFeatureWindow, "Minimize", StrMinimize);
            SetLocalizedSubMenuTitle(StrFeatureWindow, "Bring All to Front", StrBringAllToFront);
        }

        /// <summary>
        /// Adds the newly active document's local file to the system Open Recent list. A switch to
        /// no document adds nothing.
        /// </summary>
        private void HandleOnDocumentContextSwitch(DocumentContextSwitchEventArgs e)
        {
            if (e.DocumentContext != null)
            {
                NSDocumentController.SharedDocumentController.NoteNewRecentDocumentURL(NSUrl.FromFilename(e.DocumentContext.Document.LocalFileName));
            }
        }

        /// <summary>
        /// Removes Page Setup and points Print, New, Close, Open, Save and Save As at this object's
        /// handlers, then adds Combine PDFs and the Markups and Export submenus.
        /// </summary>
        private void SetupFileMenu()
        {
            RemoveSubItem(StrFile, "Page Setup...");
            // SetupMenuItem takes the first title containing the search text, so "Save" would also
            // match a "Save As" title. Which item gets the Save action depends on which of the two
            // comes first in the File menu.
            SetupMenuItem(FILE_MENU_ITEM_INDEX, "Print", GetPrintSelector(), StrPrint);
            SetupMenuItem(FILE_MENU_ITEM_INDEX, "New", GetNewDocSelector(), StrFeatureNew);
            SetupMenuItem(FILE_MENU_ITEM_INDEX, "Close", GetCloseTabSelector(), StrClose);
            SetupMenuItem(FILE_MENU_ITEM_INDEX, "Open", GetOpenDocSelector(), StrOpen);
            SetupMenuItem(FILE_MENU_ITEM_INDEX, "Save", GetSaveSelector(), StrSaveFeature);
            SetupMenuItem(FILE_MENU_ITEM_INDEX, "Save As", GetSaveAsSelector(), StrSaveAsFeature);

            // Inserted at position 11 of the File submenu and targeted at this object; the
            // exported CombinePDFs handler receives the click.
            AddSubItem(StrFile, "CombinePDFs", 11);

            var featureManager = AApplicationMac.Core.FeatureManager;
            var markupsSubMenu = new NSMenuItem(StrMarkups)
            {
                Submenu = new NSMenu(StrMarkups)
            };
            // Feature-built items are unwrapped from NativeMenuItem. A feature that returns a
            // different IMenuItem implementation makes the cast throw InvalidCastException.
            markupsSubMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Markup.Import"].BuildMenuItem()).Item);
            markupsSubMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Markup.Export"].BuildMenuItem()).Item);
            markupsSubMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Group.MarkupSummary"].BuildMenuItem()).Item);

            NSMenuItem exportSubMenu = new NSMenuItem(StrFeatureExport)
            {
                Submenu = new NSMenu(StrFeatureExport)
            };
            NSMenuItem tiff = ((NativeMenuItem)featureManager["Document.ExportAsTIFF"].BuildMenuItem()).Item;
            NSMenuItem jpeg = ((NativeMenuItem)featureManager["Document.ExportAsJPEG"].BuildMenuItem()).Item;
            NSMenuItem png = ((NativeMenuItem)featureManager["Document.ExportAsPNG"].BuildMenuItem()).Item;
            NSMenuItem gif = ((NativeMenuItem)featureManager["Document.ExportAsGIF"].BuildMenuItem()).Item;
            exportSubMenu.Submenu.AddItem(tiff);
            exportSubMenu.Submenu.AddItem(jpeg);
            exportSubMenu.Submenu.AddItem(png);
            exportSubMenu.Submenu.AddItem(gif);

            // Both new submenus are appended after all existing File items.
            var fm = NSApplication.SharedApplication.MainMenu.ItemWithTitle(StrFile);
            fm.Submenu.AddItem(markupsSubMenu);
            fm.Submenu.AddItem(exportSubMenu);
        }

        /// <summary>
        /// Runs from UpdateMenu and again after every modal panel, so each step here has to
        /// tolerate being repeated.
        /// </summary>
        private void SetupEditMenu()
        {
            RemoveSubItem(StrEdit, "Paste and Match Style");
            RemoveSubItem(StrEdit, "Find");
            RemoveSubItem(StrEdit, "Spelling and Grammar");
            RemoveSubItem(StrEdit, "Substitutions");
            RemoveSubItem(StrEdit, "Transformations");
            RemoveSubItem(StrEdit, "Speech");

            // Must follow the removals above, because the index it removes assumes those items are
            // already gone.
            RemoveEditMenuSeparator();
            // Inserted at position 6 of the Edit submenu, counted after the removals and the
            // separator removal.
            AddSubItem(StrEdit, "Edit.PasteInPlace", 6);

            // Points the standard Edit items at this object's colon-less selectors, so clicks go
            // to the handlers below. Cut, Copy, Paste and Select All still try the first responder
            // before falling back to a feature.
            SetupMenuItem(EDIT_MENU_ITEM_INDEX, "Undo", new Selector(UndoSelector), StrUndo);
            SetupMenuItem(EDIT_MENU_ITEM_INDEX, "Redo", new Selector(RedoSelector), StrRedo);
            SetupMenuItem(EDIT_MENU_ITEM_INDEX, "Cut", new Selector(CutSelector), StrCut);
            SetupMenuItem(EDIT_MENU_ITEM_INDEX, "Copy", new Selector(CopySelector), StrCopy);
            SetupMenuItem(EDIT_MENU_ITEM_INDEX, "Paste", new Selector(PasteSelector), StrPaste);
            SetupMenuItem(EDIT_MENU_ITEM_INDEX, "Delete", new Selector(DeleteSelector), StrDelete);
            SetupMenuItem(EDIT_MENU_ITEM_INDEX, "Select All", new Selector(SelectAllSelector), StrFeatureSelectAll);

            var editMenuItem = NSApplication.SharedApplication.MainMenu.ItemWithTitle(StrEdit);
            // Uses an exact title match. On repeated runs the Select submenu and its trailing
            // separator are found here, so they are added only once.
            var selectMenu = editMenuItem.Submenu.ItemArray().Where(i => i.Title.Equals(StrFeatureSelect)).FirstOrDefault();
            if (selectMenu == null)
            {
                var featureManager = AApplicationMac.Core.FeatureManager;
                var selectSubMenu = new NSMenuItem(StrFeatureSelect)
                {
                    Submenu = new NSMenu(StrFeatureSelect)
                };
                selectSubMenu.Submenu.AddItem(((NativeMenuItem) featureManager["Edit.SelectText"].BuildMenuItem()).Item);
                selectSubMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Edit.SelectAllText"].BuildMenuItem()).Item);
                selectSubMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Pan"].BuildMenuItem()).Item);
                selectSubMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Select"].BuildMenuItem()).Item);
                selectSubMenu.Submenu.AddItem(((NativeMenuItem)featureManager["SelectAll"].BuildMenuItem()).Item);
                selectSubMenu.Submenu.AddItem(((NativeMenuItem)featureManager["SelectLasso"].BuildMenuItem()).Item);

                // Placed at position 9 of the Edit submenu. The separator is appended at the very
                // end of the menu, not next to the Select submenu.
                editMenuItem.Submenu.InsertItem(selectSubMenu, 9);
                editMenuItem.Submenu.AddItem(NSMenuItem.SeparatorItem);
            }

            // Positions 15, 16 and 17 assume the Select submenu and separator are already present.
            // On repeat runs AddSubItem finds the existing titles and inserts nothing.
            AddSubItem(StrEdit, "CutContent", 15);
            AddSubItem(StrEdit, "EraseContent", 16);
            AddSubItem(StrEdit, "Snapshot", 17);
        }

        /// <summary>
        /// Inserted at top-level position 5, before the Markup (6) and Measure (7) menus, which
        /// UpdateMenu adds next.
        /// </summary>
        private void SetupDocumentMenu()
        {
            var featureManager = AApplicationMac.Core.FeatureManager;
            var documentMenu = new NSMenuItem(StrDocument)
            {
                Submenu = new NSMenu(StrDocument)
            };
            NSApplication.SharedApplication.MainMenu.InsertItem(documentMenu, 5);

            // The Pages submenu comes first in the Document menu, followed by the Review submenu,
            // a separator, and then the document-wide commands.
            var paperMenu = new NSMenuItem(StrPages) {Submenu = new NSMenu(StrPages)};
            paperMenu.Submenu.AddItem(((NativeMenuItem) featureManager["Document.InsertBlankPage"].BuildMenuItem()).Item);
            paperMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Document.InsertPages"].BuildMenuItem()).Item);
            paperMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Document.ExtractPages"].BuildMenuItem()).Item);
            paperMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Document.ReplacePages"].BuildMenuItem()).Item);
            paperMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Document.DeletePages"].BuildMenuItem()).Item);
            paperMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Document.RotatePageClockwise"].BuildMenuItem()).Item);
            paperMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Document.RotatePageCounterclockwise"].BuildMenuItem()).Item);
            documentMenu.Submenu.AddItem(paperMenu);

            var reviewMenu = new NSMenuItem(StrFeatureReview)
            {
                Submenu = new NSMenu(StrFeatureReview)
            };
            reviewMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Markup.ReviewText"].BuildMenuItem()).Item);
            reviewMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Markup.Underline"].BuildMenuItem()).Item);
            reviewMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Markup.Squiggly"].BuildMenuItem()).Item);
            reviewMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Markup.Strikethrough"].BuildMenuItem()).Item);
            documentMenu.Submenu.AddItem(reviewMenu);

            documentMenu.Submenu.AddItem(NSMenuItem.SeparatorItem);
            documentMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Document.HeadersAndFooters"].BuildMenuItem()).Item);
            documentMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Document.CompareDocuments"].BuildMenuItem()).Item);
            documentMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Document.OverlayPages"].BuildMenuItem()).Item);
            documentMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Document.ReduceFileSize"].BuildMenuItem()).Item);
            documentMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Document.Flatten"].BuildMenuItem()).Item);
            documentMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Document.Unflatten"].BuildMenuItem()).Item);
        }

        /// <summary>
        /// Inserted at top-level position 6, directly after the Document menu.
        /// </summary>
        private void SetupMarkupMenu()
        {
            var featureManager = AApplicationMac.Core.FeatureManager;
            var markupMenu = new NSMenuItem(StrMarkup)
            {
                Submenu = new NSMenu(StrMarkup)
            };
            NSApplication.SharedApplication.MainMenu.InsertItem(markupMenu, 6);
            
            markupMenu.Submenu.AddItem(((NativeMenuItem)featureManager["GroupText"].BuildMenuItem()).Item);
            markupMenu.Submenu.AddItem(((NativeMenuItem)featureManager["GroupPen"].BuildMenuItem()).Item);
            markupMenu.Submenu.AddItem(((NativeMenuItem)featureManager["GroupLines"].BuildMenuItem()).Item);
            markupMenu.Submenu.AddItem(((NativeMenuItem)featureManager["GroupShapes"].BuildMenuItem()).Item);
            markupMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Markup.Image"].BuildMenuItem()).Item);
            markupMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Markup.CameraImage"].BuildMenuItem()).Item);
            markupMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Markup.Hyperlink"].BuildMenuItem()).Item);
            markupMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Markup.FileAttachment"].BuildMenuItem()).Item);

            // BarManager is not a NSMenu, we need to rebuild the menu everytime it changes.
            ((BarManager)AApplicationMac.Core.BarManager).OnStampsMenuRebuilt += RebuildStampMenu;

            // Builds the Stamp submenu once now. The handler subscribed above builds it again
            // whenever the stamp dropdown is rebuilt.
            RebuildStampMenu();
        }

        /// <summary>
        /// Finds the Markup menu by the Resources.Markup title, removes the first item whose title
        /// contains the Stamp title, and appends a new Stamp submenu. After each rebuild the Markup
        /// menu therefore holds one Stamp item, and it sits last.
        /// </summary>
        private void RebuildStampMenu()
        {
            var markupMenu = NSApplication.SharedApplication.MainMenu.ItemWithTitle(Mirilix.Apple.Resources.Resources.Markup);

            RemoveSubItem(Mirilix.Apple.Resources.Resources.Markup, StrFeatureStamp);

            var stampSubMenu = new NSMenuItem(StrFeatureStamp);
            // NativeMenu wraps an NSMenu, exposed through Menu. BuildStampDropdown fills that
            // wrapper, and the Stamp item shows the wrapped NSMenu as its submenu.
            var stampMenu = new NativeMenu();
            stampSubMenu.Submenu = stampMenu.Menu;
            NSImage img = ImageUtilities.GetImage(ResourcesMac.Stamp);
            // Scales the stamp icon to a 20 by 20 point menu image. Setting Size changes the
            // NSImage object returned by GetImage.
            img.Size = new CGSize(20, 20);
            stampSubMenu.Image = img;

            ((BarManager)AApplicationMac.Core.BarManager).BuildStampDropdown(stampMenu, null);

            markupMenu.Submenu.AddItem(stampSubMenu);
        }

        /// <summary>
        /// Inserted at top-level position 7, after Markup.
        /// </summary>
        private void SetupMeasureMenu()
        {
            var featureManager = AApplicationMac.Core.FeatureManager;
            var measureMenu = new NSMenuItem(StrFeatureMeasure)
            {
                Submenu = new NSMenu(StrFeatureMeasure)
            };
            NSApplication.SharedApplication.MainMenu.InsertItem(measureMenu, 7);

            measureMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Measure.MeasureCalibrate"].BuildMenuItem()).Item);
            measureMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Measure.MeasureLength"].BuildMenuItem()).Item);
            measureMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Measure.MeasurePerimeter"].BuildMenuItem()).Item);
            measureMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Measure.MeasureArea"].BuildMenuItem()).Item);
            measureMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Measure.MeasureVolume"].BuildMenuItem()).Item);
            measureMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Measure.MeasureCount"].BuildMenuItem()).Item);
            measureMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Measure.MeasureCenterRadius"].BuildMenuItem()).Item);
            measureMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Measure.MeasureAreaCutout"].BuildMenuItem()).Item);
        }

        /// <summary>
        /// Index 8 counts items in the Edit submenu after SetupEditMenu's removals. The condition
        /// is tested on the top-level Edit item itself.
        /// </summary>
        private void RemoveEditMenuSeparator()
        {
            var editMenu = NSApplication.SharedApplication.MainMenu.ItemWithTitle(StrEdit);
            if (editMenu.IsSeparatorItem)
            {
                editMenu.Submenu.RemoveItemAt(8);
            }
        }

        /// <summary>
        /// Removes the toolbar items, then appends the Tabs and Navigate submenus, Hide Panels and
        /// Full Screen, in that order, to the end of the View menu.
        /// </summary>
        private void SetupViewMenu()
        {
            var viewMenu = NSApplication.SharedApplication.MainMenu.ItemWithTitle(StrFeatureView);

            RemoveSubItem(StrFeatureView, "Show Toolbar");
            RemoveSubItem(StrFeatureView, "Customize Toolbar");

            var tabMenu = new NSMenuItem(StrFeatureTabs)
            {
                Submenu = new NSMenu(StrFeatureTabs)
            };
            // The tab items are built once, here. Each array entry must be a NativeMenuItem, or
            // the cast below throws.
            IMenuItem[] array = AApplicationMac.Core.DockContainer.BuildDockTabMenuItemList(null);
            for (int i = 0; i < array.Length; i++)
            {
                tabMenu.Submenu.AddItem(((NativeMenuItem)array[i]).Item);
            }
            viewMenu.Submenu.AddItem(tabMenu);
            
            var featureManager = AApplicationMac.Core.FeatureManager;
            var navigateMenu = new NSMenuItem(StrFeatureNavigate)
            {
                Submenu = new NSMenu(StrFeatureNavigate)
            };
            navigateMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Pan"].BuildMenuItem()).Item);
            navigateMenu.Submenu.AddItem(((NativeMenuItem)featureManager["Zoom"].BuildMenuItem()).Item);
            navigateMenu.Submenu.AddItem(NSMenuItem.SeparatorItem);
            navigateMenu.Submenu.AddItem(((NativeMenuItem)featureManager["View.PageFirst"].BuildMenuItem()).Item);
            navigateMenu.Submenu.AddItem(((NativeMenuItem)featureManager["View.PagePrevious"].BuildMenuItem()).Item);
            navigateMenu.Submenu.AddItem(((NativeMenuItem)featureManager["View.PageNext"].BuildMenuItem()).Item);
            navigateMenu.Submenu.AddItem(((NativeMenuItem)featureManager["View.PageLast"].BuildMenuItem()).Item);
            navigateMenu.Submenu.AddItem(((NativeMenuItem)featureManager["View.GoToPage"].BuildMenuItem()).Item);
            navigateMenu.Submenu.AddItem(NSMenuItem.SeparatorItem);
            navigateMenu.Submenu.AddItem(((NativeMenuItem)featureManager["View.PreviousView"].BuildMenuItem()).Item);
            navigateMenu.Submenu.AddItem(((NativeMenuItem)featureManager["View.NextView"].BuildMenuItem()).Item);
            viewMenu.Submenu.AddItem(navigateMenu);
            
            var hidePanelsItem = ((NativeMenuItem)featureManager["HidePanels"].BuildMenuItem()).Item;
            // Sets the feature-built item's indentation to 0, so it lines up with the View menu's
            // other items.
            hidePanelsItem.IndentationLevel = 0;
            viewMenu.Submenu.AddItem(hidePanelsItem);
            
            _fullScreenItem = ((NativeMenuItem)featureManager["Fullscreen"].BuildMenuItem()).Item;
            _fullScreenItem.IndentationLevel = 0;
            // Starts with the enter title. The main window's full-screen events switch it to the
            // exit title and back.
            _fullScreenItem.Title = EnterFullScreen;

            // Only the main view controller's window is watched, so full-screen changes in any
            // other window leave the title as it is.
            AApplicationMac.Core.MainViewController.Window.DidEnterFullScreen += FullscreenEntered;
            AApplicationMac.Core.MainViewController.Window.DidExitFullScreen += FullscreenExited;
            viewMenu.Submenu.AddItem(_fullScreenItem);
        }

        /// <summary>
        /// Inserting at 3, 4 and 5 one after another gives a block of items in order: Split
        /// Vertical, Split, then Unsplit. Hide Command Bar then goes in at 6, right after them,
        /// provided none of the three already existed.
        /// </summary>
        private void SetupWindowMenu()
        {
            var featureManager = AApplicationMac.Core.FeatureManager;
            AddSubItem(StrFeatureWindow, "View.SplitVertical", 3);
            AddSubItem(StrFeatureWindow, "View.Split", 4);
            AddSubItem(StrFeatureWindow, "Unsplit", 5);

            var windowMenu = NSApplication.SharedApplication.MainMenu.ItemWithTitle(StrFeatureWindow);

            var hideCommandBarItem = ((NativeMenuItem)featureManager["HideCommandBar"].BuildMenuItem()).Item;
            hideCommandBarItem.IndentationLevel = 0;
            // Inserted directly rather than through AddSubItem, so this item has no duplicate
            // check and keeps whatever target the feature set.
            windowMenu.Submenu.InsertItem(hideCommandBarItem, 6);
        }

        private void SetupHelpMenu()
        {
            var helpMenu = NSApplication.SharedApplication.MainMenu.ItemWithTitle(StrFeatureHelp);
            var featureManager = AApplicationMac.Core.FeatureManager;

            // The template Help item's title contains "ValviDor.Mac Help", and the contains
            // match finds it.
            SetupMenuItem(HELP_MENU_ITEM_INDEX, "ValviDor.Mac Help", GetHelpSelector(), StrRevuHelp); 

            // On macOS High Sierra, the Help menu shortcut items are otherwise overridden.
            var menuItem = GetSubItem(StrFeatureHelp, "ValviDor.Mac");
            // Applies the translated title a second time through a broader substring match, so the
            // item still gets it if the first lookup matched a different item.
            if (menuItem != null)
            {
                menuItem.Title = StrRevuHelp;
            }
            // The fixed insert positions below assume the Help submenu holds just the help item at
            // this point. It becomes help, separator, then Getting Started (2) and Keyboard
            // Shortcuts (3), a second separator (4), Show Log (5) and Email Log (6).
            helpMenu.Submenu.AddItem(NSMenuItem.SeparatorItem);

            AddSubItem(StrFeatureHelp, "ShowGettingStarted", 2);
            AddSubItem(StrFeatureHelp, "ShowKeyboardShortcuts", 3);
            helpMenu.Submenu.AddItem(NSMenuItem.SeparatorItem);

            AddSubItem(StrFeatureHelp, "ShowLog", 5);
            AddSubItem(StrFeatureHelp, "EmailLog", 6);

            var contactMenu = new NSMenuItem(StrContact)
            {
                Submenu = new NSMenu(StrContact)
            };
            contactMenu.Submenu.AddItem(((NativeMenuItem) featureManager["EmailSupport"].BuildMenuItem()).Item);
            contactMenu.Submenu.AddItem(((NativeMenuItem) featureManager["EmailSuggestion"].BuildMenuItem()).Item);
            helpMenu.Submenu.AddItem(contactMenu);
            
            helpMenu.Submenu.AddItem(NSMenuItem.SeparatorItem);
            // The registration item is built by the feature itself, and its image is cleared so it
            // shows as text only. OnRegisteredChanged later retitles it through
            // HandleRegisteredChanged.
            var feature = featureManager["Registration"] as RegistrationFeature;
            _registerItem = ((NativeMenuItem)feature.BuildMenuItem()).Item;
            _registerItem.Image = null;
            feature.OnRegisteredChanged += HandleRegisteredChanged;
            helpMenu.Submenu.AddItem(_registerItem);
        }

        /// <summary>
        /// ItemWithTitle matches the whole title exactly. A missing menu is ignored.
        /// </summary>
        private void RemoveMenu(string pTitle)
        {
            NSMenuItem removeMenu = NSApplication.SharedApplication.MainMenu.ItemWithTitle(pTitle);

            if (removeMenu != null)
            {
                NSApplication.SharedApplication.MainMenu.RemoveItem(removeMenu);
            }
        }

        /// <summary>
        /// The parent must exist, because GetSubItem reads its submenu. Only the first item whose
        /// title contains pSubitem is removed, and nothing happens when none matches.
        /// </summary>
        private void RemoveSubItem(string pMenu, string pSubitem)
        {
            NSMenuItem menu = NSApplication.SharedApplication.MainMenu.ItemWithTitle(pMenu);

            NSMenuItem removeItem = GetSubItem(pMenu, pSubitem);

            if (removeItem != null)
            {
                menu.Submenu.RemoveItem(removeItem);
            }
        }

        /// <summary>
        /// Sets the submenu's title and the bar item's title to the same string, so later exact
        /// lookups by the translated title find the menu. A missing menu throws.
        /// </summary>
        private void SetLocalizedMenuTitle(string pMenu, string pLocalizedString)
        {
            NSMenuItem menu = NSApplication.SharedApplication.MainMenu.ItemWithTitle(pMenu);
            menu.Submenu.Title = pLocalizedString;
            menu.Title = pLocalizedString;
        }

        /// <summary>
        /// Renames the first item whose title contains pItemTitle and renames its submenu too, if
        /// it has one. Missing items are skipped.
        /// </summary>
        private void SetLocalizedSubMenuTitle(string pMenuTitle, string pItemTitle, string pLocalizedTitle)
        {
            NSMenuItem menuItem = GetSubItem(pMenuTitle, pItemTitle);
            if (menuItem != null)
            {
                if (menuItem.HasSubmenu)
                {
                    menuItem.Submenu.Title = pLocalizedTitle;
                }
                menuItem.Title = pLocalizedTitle;
            }
        }

        /// <summary>
        /// Builds the item from the feature's DisplayString, with a selector named after its Key
        /// and the shortcut registered for that key. The target is this object, and every key
        /// passed in this class has a matching Export handler below. If the menu already holds an
        /// item whose title contains the display string, nothing is added.
        /// </summary>
        private void AddSubItem(string pMenu, string pFeature, int pIndex)
        {
            var menu = NSApplication.SharedApplication.MainMenu.ItemWithTitle(pMenu);
            var feature = AApplicationMac.Core.FeatureManager[pFeature] as User.Feature;
            var shortcut = AApplicationMac.Core.FeatureManager.GetShortCut(feature.Key);
            NSMenuItem menuitem = GetItemByName(menu, feature.DisplayString);
            if (menuitem == null)
            {
                var item = new NSMenuItem(feature.DisplayString, new Selector(feature.Key), shortcut?.Characters ?? string.Empty);
                if (shortcut != null)
                {
                    // The shortcut's flags are cast through long straight into
                    // NSEventModifierMask, so they must already use AppKit's modifier bit values.
                    item.KeyEquivalentModifierMask = (NSEventModifierMask) (long)shortcut.ModifierFlags;
                }
                item.Target = this;
                menu.Submenu.InsertItem(item, pIndex);
            }
        }

        /// <summary>
        /// Same as the feature overload, except the caller gives the title, selector and shortcut
        /// directly. With no shortcut, the key equivalent is an empty string.
        /// </summary>
        private void AddSubItem(string pMenu, string pTitle, Selector pSelector, IKeyboardShortCut pShortcut, int pIndex)
        {
            var menu = NSApplication.SharedApplication.MainMenu.ItemWithTitle(pMenu);
            NSMenuItem menuitem = GetItemByName(menu, pTitle);
            if (menuitem == null)
            {
                var item = new NSMenuItem(pTitle, pSelector, pShortcut != null ? pShortcut.Characters : string.Empty);
                if (pShortcut != null)
                {
                    item.KeyEquivalentModifierMask = (NSEventModifierMask)(long)pShortcut.ModifierFlags;
                }
                item.Target = this;
                menu.Submenu.InsertItem(item, pIndex);
            }
        }

        /// <summary>
        /// The parent is matched exactly by title and the child by substring, using the same lookup
        /// as GetItemByName.
        /// </summary>
        private NSMenuItem GetSubItem(string pMenu, string pSubItem)
        {
            var menu = NSApplication.SharedApplication.MainMenu.ItemWithTitle(pMenu);
            return GetItemByName(menu, pSubItem);
        }

        #region Feature Methods
        /// <summary>
        /// Each handler in this region is exported under its feature key, which is the selector
        /// AddSubItem gives the item. A click looks the feature up again by that key and calls
        /// HandleClickEvent with this object as sender.
        /// </summary>
        [Export("Edit.PasteInPlace")]
        void PasteInPlace()
        {
            ((User.Feature) AApplicationMac.Core.FeatureManager["Edit.PasteInPlace"]).HandleClickEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reached from the File menu item that SetupFileMenu inserts at position 11.
        /// </summary>
        [Export("CombinePDFs")]
        void CombinePDFsFeature()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["CombinePDFs"]).HandleClickEvent(this, EventArgs.Empty);
        }

        [Export("Snapshot")]
        void SnapShot()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["Snapshot"]).HandleClickEvent(this, EventArgs.Empty);
        }

        [Export("CutContent")]
        void CutContent()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["CutContent"]).HandleClickEvent(this, EventArgs.Empty);
        }

        [Export("EraseContent")]
        void EraseContent()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["EraseContent"]).HandleClickEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unsplit and the two split handlers below serve the Window menu items inserted at
        /// positions 3 to 5.
        /// </summary>
        [Export("Unsplit")]
        void Unsplit()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["Unsplit"]).HandleClickEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// The Hide Command Bar item is built by its feature, not by AddSubItem, so this export is
        /// reached only if that item uses this selector and targets this object.
        /// </summary>
        [Export("HideCommandBar")]
        void HideCommandBar()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["HideCommandBar"]).HandleClickEvent(this, EventArgs.Empty);
        }

        [Export("View.Split")]
        void ViewSplit()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["View.Split"]).HandleClickEvent(this, EventArgs.Empty);
        }

        [Export("View.SplitVertical")]
        void ViewSplitVertical()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["View.SplitVertical"]).HandleClickEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Show Log and Email Log serve the Help menu items inserted at positions 5 and 6.
        /// </summary>
        [Export("ShowLog")]
        void ShowLog()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["ShowLog"]).HandleClickEvent(this, EventArgs.Empty);
        }

        [Export("EmailLog")]
        void EmailLog()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["EmailLog"]).HandleClickEvent(this, EventArgs.Empty);
        }
        #endregion

        #region Colb backing methods
        /// <summary>
        /// Reached from the application menu's Preferences item, which SetupPreferencesMenuItem
        /// points at this selector.
        /// </summary>
        [Export(PrefSelector)]
        internal void LaunchPreferences()
        {
            // The view model is read from the factory only once, when the dialog is first created.
            if (_preferencesDialog == null)
            {
                IPreferencesViewModel vm = Mirilix.Framework.Redline.Factory.PreferencesFactory.PreferencesViewModel;
                _preferencesDialog = new PreferencesDialog(vm);
            }
            _preferencesDialog.RunModal();
        }

        /// <summary>
        /// Unlike the other handlers, this one checks Enabled itself and does nothing while
        /// printing is disabled.
        /// </summary>
        [Export(PrintSelector)]
        void Print()
        {
            var print = AApplicationMac.Core.FeatureManager["Document.Print"] as User.Feature;
            if (print.Enabled)
            {
                print.HandleClickEvent(this, EventArgs.Empty);
            }
        }

        [Export(NewSelector)]
        void NewDoc()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["Document.New"]).HandleClickEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens Default.htm from a bundled resource named MacHelp, reusing the "help" selector
        /// constant as its extension. If the resource is missing, PathForResource gives null and
        /// the concatenation produces "/Default.htm".
        /// </summary>
        [Export(HelpSelector)]
        void Help()
        {
            string path = NSBundle.MainBundle.PathForResource("MacHelp", HelpSelector);
            NSWorkspace.SharedWorkspace.OpenUrl(NSUrl.FromFilename(path + "/Default.htm"));
        }

        /// <summary>
        /// The selector name and the feature key differ here ("closeTab" and "View.CloseTab").
        /// ValidateUserInterfaceItem repeats the same mapping.
        /// </summary>
        [Export(CloseSelector)]
        void CloseTab()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["View.CloseTab"]).HandleClickEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// "openDoc" maps to the "File.Open" feature. ValidateUserInterfaceItem has no case for it,
        /// so it is checked only through the default feature lookup.
        /// </summary>
        [Export(OpenSelector)]
        void OpenDoc()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["File.Open"]).HandleClickEvent(this, EventArgs.Empty);
        }

        [Export(SaveSelector)]
        void Save()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["Document.Save"]).HandleClickEvent(this, EventArgs.Empty);
        }

        [Export(SaveAsSelector)]
        void SaveAs()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["Document.SaveAs"]).HandleClickEvent(this, EventArgs.Empty);
        }

        [Export(UndoSelector)]
        void Undo()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["Edit.Undo"]).HandleClickEvent(this, EventArgs.Empty);
        }

        [Export(RedoSelector)]
        void Redo()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["Edit.Redo"]).HandleClickEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sends cut: to the focused control first, so text fields and other native views keep
        /// their own behaviour. Only when the focused control has no such action does the app's
        /// Edit.Cut feature run. With no key window or first responder, the feature runs as well.
        /// </summary>
        [Export(CutSelector)]
        void Cut()
        {
            // Check the first responder here because NSMenuItem might get a slightly more up to date KeyWindow without losing the first responder when opening the Edit Menu directly
            if (!PerformOnFirstResponder("cut:"))
            {
                ((User.Feature) AApplicationMac.Core.FeatureManager["Edit.Cut"]).HandleClickEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Same order as Cut: the focused control's copy: goes first, and the Edit.Copy feature
        /// runs only if nothing took it.
        /// </summary>
        [Export(CopySelector)]
        void EditCopy()
        {
            if (!PerformOnFirstResponder("copy:"))
            {
                ((User.Feature) AApplicationMac.Core.FeatureManager["Edit.Copy"]).HandleClickEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Like the Cut, Copy, Paste and Select All handlers, this check tolerates both a missing
        /// key window and a missing first responder and returns false in either case. Validation
        /// can run when no window has key status.
        /// </summary>
        bool FirstResponderRespondsToSelector(string pSelector)
        {
            var firstResponder = NSApplication.SharedApplication.KeyWindow?.FirstResponder;

            var selector = new Selector(pSelector);

            return firstResponder is not null && firstResponder.RespondsToSelector(selector);
        }

        /// <summary>
        /// Sends pSelector to the key window's first responder when it has that action, and says
        /// whether it did; with no key window or first responder it sends nothing and returns
        /// false.
        /// </summary>
        bool PerformOnFirstResponder(string pSelector)
        {
            var firstResponder = NSApplication.SharedApplication.KeyWindow?.FirstResponder;
            var selector = new Selector(pSelector);

            if (firstResponder != null && firstResponder.RespondsToSelector(selector))
            {
                // Passes this object as the action's sender. This overload takes a delay, so with
                // 0 the action is queued on the run loop instead of running inline, and true is
                // returned before it runs.
                firstResponder.PerformSelector(selector, this, 0);
                return true;
            }
            return false;
        }

        [Export(PasteSelector)]
        void Paste()
        {
            // Paste follows the same first-responder-then-feature order as Cut and Copy.
            if (!PerformOnFirstResponder("paste:"))
            {
                ((User.Feature) AApplicationMac.Core.FeatureManager["Edit.Paste"]).HandleClickEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Unlike Cut, Copy, Paste and Select All, Delete skips the first responder and always goes
        /// to the "Delete" feature.
        /// </summary>
        [Export(DeleteSelector)]
        void Delete()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["Delete"]).HandleClickEvent(this, EventArgs.Empty);
        }

        [Export(SelectAllSelector)]
        void SelectAll()
        {
            // When the focused control has no selectAll: action, the app-level "SelectAll" feature
            // runs, the same feature the Edit menu's Select submenu offers.
            if (!PerformOnFirstResponder("selectAll:"))
            {
                ((User.Feature)AApplicationMac.Core.FeatureManager["SelectAll"]).HandleClickEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Getting Started and Keyboard Shortcuts serve the Help menu items inserted at positions 2
        /// and 3.
        /// </summary>
        [Export("ShowGettingStarted")]
        void ShowGettingStarted()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["ShowGettingStarted"]).HandleClickEvent(this, EventArgs.Empty);
        }

        [Export("ShowKeyboardShortcuts")]
        void ShowKeyboardShortcuts()
        {
            ((User.Feature) AApplicationMac.Core.FeatureManager["ShowKeyboardShortcuts"]).HandleClickEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reached from the application menu item that UpdateMenu inserts at position 1.
        /// </summary>
        [Export("CheckForUpdates")]
        void CheckForUpdates()
        {
            ((User.Feature)AApplicationMac.Core.FeatureManager["CheckForUpdates"]).HandleClickEvent(this, EventArgs.Empty);
        }
        #endregion

        #region Methods to return selectors

        /// <summary>
        /// Each getter returns a new Selector built from the matching constant, so the action set
        /// by SetupMenuItem and the exported name always agree.
        /// </summary>
        public Selector GetPreferencesSelector()
        {
            return new Selector(PrefSelector);
        }

        public Selector GetPrintSelector()
        {
            return new Selector(PrintSelector);
        }

        public Selector GetNewDocSelector()
        {
            return new Selector(NewSelector);
        }

        public Selector GetHelpSelector()
        {
            return new Selector(HelpSelector);
        }

        public Selector GetCloseTabSelector()
        {
            return new Selector(CloseSelector);
        }

        public Selector GetOpenDocSelector()
        {
            return new Selector(OpenSelector);
        }

        public Selector GetSaveSelector()
        {
            return new Selector(SaveSelector);
        }

        public Selector GetSaveAsSelector()
        {
            return new Selector(SaveAsSelector);
        }

        #endregion

        #region Menu Setup Methods

        /// <summary>
        /// Matches by the substring "Preferences" in the application menu, so it has to run before
        /// the item's title is translated.
        /// </summary>
        void SetupPreferencesMenuItem()
        {
            SetupMenuItem(APPLICATION_MENU_ITEM_INDEX, "Preferences", GetPreferencesSelector(), PREFERENCES_MENU_ITEM_TITLE);
        }

        void SetupMenuItem(int pMenuIndex, string pTitle, Selector pSelector, string pLocalizedTitle = null)
        {
            // First responder is not accepting selector, so we force it
            NSMenu menus = NSApplication.SharedApplication.MainMenu;
            // Locates the top-level menu by position, so pMenuIndex has to match the bar's layout
            // when this is called. An index that yields null is skipped.
            NSMenuItem menu = menus.ItemAt(pMenuIndex);

            if (menu != null)
            {
                // Only the first item whose title contains pTitle is changed. With no match,
                // nothing is changed.
                NSMenuItem item = GetItemByName(menu, pTitle);
                if (item != null)
                {
                    // A null translated title keeps the item's current title and changes only its
                    // target and action.
                    if(pLocalizedTitle != null) 
                    {
                        item.Title = pLocalizedTitle;
                    }
                    item.Target = this;
                    item.Action = pSelector;
                }
            }
        }

        /// <summary>
        /// Returns the first submenu item whose title contains pTitle, using case-sensitive ordinal
        /// matching. For example, "Save" matches both "Save…" and "Save As…", and the earlier one
        /// wins. pMenu and its submenu must not be null.
        /// </summary>
        private NSMenuItem GetItemByName(NSMenuItem pMenu, string pTitle)
        {
            return (pMenu.Submenu.ItemArray().Where(i => i.Title.Contains(pTitle))).FirstOrDefault();
        }
        #endregion

        /// <summary>
        /// Decides whether each menu item targeting this object is enabled. Named cases map
        /// selectors to feature keys where the names differ. The default case looks up a feature
        /// whose key equals the selector, as AddSubItem's items do. Anything else, including
        /// non-menu items, stays enabled.
        /// </summary>
        [Export("validateUserInterfaceItem:")]
        public bool ValidateUserInterfaceItem(NSObject pItem)
        {
            var item = pItem as NSMenuItem;
            if (item != null)
            {
                switch (item.Action.Name)
                {
                    case SaveSelector:
                        return AApplicationMac.Core.FeatureManager["Document.Save"].Enabled;
                    case SaveAsSelector:
                        return AApplicationMac.Core.FeatureManager["Document.SaveAs"].Enabled;
                    case "Edit.PasteInPlace":
                        return AApplicationMac.Core.FeatureManager["Edit.PasteInPlace"].Enabled;
                    case "Snapshot":
                        return AApplicationMac.Core.FeatureManager["Snapshot"].Enabled;
                    case "Unsplit":
                        return AApplicationMac.Core.FeatureManager["Unsplit"].Enabled;
                    case "View.Split":
                        return AApplicationMac.Core.FeatureManager["View.Split"].Enabled;
                    case "View.SplitVertical":
                        return AApplicationMac.Core.FeatureManager["View.SplitVertical"].Enabled;
                    case UndoSelector:
                        return AApplicationMac.Core.FeatureManager["Edit.Undo"].Enabled;
                    case RedoSelector:
                        return AApplicationMac.Core.FeatureManager["Edit.Redo"].Enabled;
                    case CutSelector:
                        // An item is enabled whenever the focused control can cut, even if the
                        // Edit.Cut feature is disabled. This matches Cut, which tries the control
                        // first.
                        if (FirstResponderRespondsToSelector("cut:"))
                        {
                            return true;
                        }
                        return AApplicationMac.Core.FeatureManager["Edit.Cut"].Enabled;
                    case CopySelector:
                        if (FirstResponderRespondsToSelector("copy:"))
                        {
                            return true;
                        }
                        return AApplicationMac.Core.FeatureManager["Edit.Copy"].Enabled;
                    case PasteSelector:
                        if (FirstResponderRespondsToSelector("paste:"))
                        {
                            return true;
                        }
                        return AApplicationMac.Core.FeatureManager["Edit.Paste"].Enabled;
                    case DeleteSelector:
                        return AApplicationMac.Core.FeatureManager["Delete"].Enabled;
                    case SelectAllSelector:
                        if (FirstResponderRespondsToSelector("selectAll:"))
                        {
                            return true;
                        }
                        return AApplicationMac.Core.FeatureManager["SelectAll"].Enabled;
                    case CloseSelector:
                        return AApplicationMac.Core.FeatureManager["View.CloseTab"].Enabled;
                    case PrintSelector:
                        return AApplicationMac.Core.FeatureManager["Document.Print"].Enabled;
                    default:
                        AFeature af;
                        // Covers items created by AddSubItem, whose selector is the feature key,
                        // such as "CombinePDFs" or "ShowLog".
                        if (AApplicationMac.Core.FeatureManager.TryGetValue(item.Action.Name, out af))
                        {
                            return af.Enabled;
                        }
                        break;
                    }
            }
            // Non-menu items, and selectors with no case and no feature of that name, are reported
            // as enabled.
            return true;
        }

        /// <summary>
        /// Runs after the main window enters full screen, so the same item then offers to leave it.
        /// </summary>
        private void FullscreenEntered(object sender, EventArgs e)
        {
            _fullScreenItem.Title = ExitFullScreen;
        }

        /// <summary>
        /// Restores the enter title once the main window leaves full screen.
        /// </summary>
        private void FullscreenExited(object sender, EventArgs e)
        {
            _fullScreenItem.Title = EnterFullScreen;
        }

        private void HandleRegisteredChanged(object sender, EventArgs e)
        {
            // The event carries the new title as its sender. A sender that is not a string gives a
            // null title.
            var title = sender as string;
            _registerItem.Title = title;
        }
    }
}
