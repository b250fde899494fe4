/*
 * Keeps a two-way map between keyboard shortcuts and feature names, and rebuilds it whenever the
 * XML loader reports a change. LoadKeyboardShortcuts fills both dictionaries first from the fixed
 * shortcuts of ShortcutPermissions, then from the loader's file or default shortcuts. File entries
 * that collide with a fixed or an already loaded shortcut are skipped, and ShortcutsUpdated is
 * raised at the end. GetShortCut and GetShortcutTarget read the maps in each direction, so they
 * find nothing until a first load has run. Saving to the preferences file re-enters
 * LoadKeyboardShortcuts through the loader's ShortcutsChanged event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValviDor.Model.Core.KeyboardShortcuts;
using Mirilix.PDF.Util;

namespace Mac.Common.User.Shortcuts
{
    public class ShortcutManager
    {
        /// <summary>
        /// Reverse index in which each shortcut maps to one feature; lookups rely on the shortcut
        /// type's equality and hashing.
        /// </summary>
        private readonly Dictionary<IKeyboardShortcutMac, String> m_oShortcutToFeature;
        /// <summary>
        /// Forward index in which a feature may own several shortcuts, fixed ones first; lists are
        /// emptied on reload, not removed.
        /// </summary>
        private readonly Dictionary<String, List<IKeyboardShortcutMac>> m_oFeatureToShortcuts;

        private XMLKeyboardShortCutLoader m_oKeyboardShortCutLoader;
        /// <summary>
        /// Supplies FixedShortcuts, shortcut-to-feature pairs that take precedence over the XML
        /// file.
        /// </summary>
        private ShortcutPermissions m_oShortcutPermissions;

        /// <summary>
        /// Matching uses the default string comparer, so it is exact and case-sensitive; "Tab.Tool
        /// Chest" must include the space.
        /// </summary>
        private static readonly HashSet<String> EDIT_SHORTCUT_FEATURES = new HashSet<String>
        {
            "File.Open",
            "View.PreviousView",
            "View.NextView",
            "View.OneFullPage",
            "View.ScrollingPages",
            "Pan",
            "Zoom",
            "View.PageFirst",
            "View.PageLast",
            "View.PageNext",
            "View.PagePrevious",
            "View.PageUp",
            "View.PageDown",
            "View.GoToPage",
            "View.ActualSize",
            "View.FitPage",
            "View.FitWidth",
            "View.Single",
            "View.Continuous",

            "Document.New",
            "Document.InsertBlankPage",
            "Document.InsertBlankPageNoDialog",
            "Document.InsertPages",
            "Document.ReduceFileSize",
            "Document.HeadersAndFooters",
            "Document.OverlayPages",
            "Document.CompareDocuments",
            "Document.ReplacePages",
            "Document.DeletePages",

            "Edit.Copy",
            "Edit.Cut",
            "Edit.Paste",
            "Edit.PasteInPlace",
            "Edit.Preferences",

            "Markup.Import",
            "Markup.Export",
            "Markup.Ellipse",
            "Markup.Rectangle",
            "Markup.Stamp",
            "Markup.Cloud",
            "Markup.CloudPlus",
            "Markup.Polygon",
            "Markup.Polyline",

            "Measure.MeasureTool",
            "Measure.MeasureCalibrate",
            "Measure.MeasureArea",
            "Measure.MeasureVolume",
            "Measure.MeasureLength",
            "Measure.MeasurePerimeter",
            "Measure.MeasureCenterRadius",
            "Measure.MeasureAreaCutout",
            "Measure.MeasureCount",

            "Toggle.ContentSnap",
            "Toggle.MarkupSnap",
            "Toggle.ShowGrid",
            "Toggle.GridSnap",
            "Toggle.Reuse",
            "Toggle.Dimmer",

            "Markup.Arc",
            "Markup.Line",
            "Markup.Arrow",
            "Markup.Dimension",
            "Markup.Callout",
            "Markup.TextBox",
            "Markup.Typewriter",
            "Markup.Pen",
            "Markup.Highlight",
            "Markup.Note",
            "Markup.Image",
            "Markup.CameraImage",
            "Markup.FileAttachment",
            "Markup.Hyperlink",

            "Select",
            "SelectLasso",
            "SelectAll",

            "Edit.SelectText",
            "Edit.SelectAllText",
            "Edit.DeselectAllText",

            "SelectPrintBox",
            "Snapshot",
            "Search",

            "Markup.ReviewText",
            "Markup.Underline",
            "Markup.Squiggly",
            "Markup.Strikethrough",

            "Document.Flatten",
            "Document.Unflatten",
            "Document.Save",
            "Document.SaveAs",
            "Document.SaveAll",
            "Markup.ToggleLock",

            "AddBookmark",
            "AddChildBookmark",

            "Edit.Undo",
            "Edit.Redo",

            "Arrow.Up", //These are the non shifted key commands, not the override keys. see Roadmap defect 61160
            "Arrow.Down",
            "Arrow.Left",
            "Arrow.Right",
            "Arrow.UpShift",
            "Arrow.DownShift",
            "Arrow.LeftShift",
            "Arrow.RightShift",

            "Zoom.In",
            "Zoom.Out",

            "Document.Email",

            "Markup.Group",
            "Markup.UnGroup",
            "Markup.Flatten",

            "AutosizeTextBox",
            "View.CloseTab",
            "View.CloseOther",
            "Document.Print",
            "Document.PrintView",
            "Document.PublishCompressed",
            "Document.PublishUncompressed",
            "Document.FlattenAs",
            "Markup.BringToFront",
            "Markup.BringForward",
            "Markup.SendToBack",
            "Markup.SendBackward",
            "Document.RotatePageClockwise",
            "Document.RotatePageCounterclockwise",
            "Document.ExtractPages",
            "HidePanels",
            "Add.Leader",

            "CreateStamp",
            "Fullscreen",

            "View.Split",
            "View.SplitVertical",
            "Toggle.Sync",
            "Unsplit",
            "ApplyToAllPages",
            "Document.Security",

            "Align.FlipVertical",
            "Align.FlipHorizontal",
            "Align.CenterDocument",
            "Align.Top",
            "Align.Size",
            "Align.Left",
            "Align.Width",
            "Align.Right",
            "Align.Middle",
            "Align.Bottom",
            "Align.Height",
            "Align.Center",
            "Align.SpacingVertical",
            "Align.SpacingHorizontal",
            "Delete",
            "FunctionDelete",

            "Tab.Thumbnails",
            "Tab.MarkupList",
            "Tab.Properties",
            "Tab.Bookmarks",
            "Tab.Tool Chest",
            "Tab.FileAccess",
            "Tab.Measurements",
            "Tab.Search",
            "Tab.Spaces",
            "Tab.Studio",
            "Tab.Layers"
        };

        public IReadOnlyDictionary<IKeyboardShortcutMac, String> ShortcutToFeatureMap => m_oShortcutToFeature;

        /// <summary>
        /// Raised after every reload, including when the loader returned null and only fixed
        /// shortcuts were loaded.
        /// </summary>
        internal event Action ShortcutsUpdated;

        /// <summary>
        /// Creates empty maps without loading; LoadKeyboardShortcuts must run once before any
        /// lookup finds anything.
        /// </summary>
        internal ShortcutManager()
        {
            m_oKeyboardShortCutLoader = new XMLKeyboardShortCutLoader();
            // This subscription makes each save to the preferences file trigger a full reload.
            m_oKeyboardShortCutLoader.ShortcutsChanged += LoadKeyboardShortcuts;

            m_oShortcutToFeature = new Dictionary<IKeyboardShortcutMac, string>();
            m_oFeatureToShortcuts = new Dictionary<string, List<IKeyboardShortcutMac>>();

            m_oShortcutPermissions = new ShortcutPermissions();
        }

        /// <summary>
        /// Rebuilds both maps so that fixed bindings always win. For example, if a fixed shortcut
        /// maps to "Edit.Copy", a file entry binding it to "Edit.Copy" is skipped quietly, while
        /// one binding it to "Edit.Paste" is logged and skipped.
        /// </summary>
        internal void LoadKeyboardShortcuts()
        {
            // Clearing is required because Dictionary.Add below throws on a key that is already
            // present.
            m_oShortcutToFeature.Clear();

            // Features from an earlier load keep an empty list, so GetShortCut returns null for
            // them.
            foreach ( var shortCutList in m_oFeatureToShortcuts.Values )
            {
                shortCutList.Clear();
            }

            // Yields the preferences file or the bundled defaults; it can still be null, and then
            // only fixed shortcuts get loaded.
            var lShortcuts = m_oKeyboardShortCutLoader.GetKeyboardShortcuts();
            // Fixed shortcuts go in first so the collision checks in the second pass see them.
            foreach ( var lFixedShortcut in m_oShortcutPermissions.FixedShortcuts )
            {
                if ( !String.IsNullOrEmpty( lFixedShortcut.Value ) )
                {
                    // The key must implement IKeyboardShortcutMac; otherwise the as-cast yields
                    // null, and Add throws on a null key.
                    m_oShortcutToFeature.Add( lFixedShortcut.Key as IKeyboardShortcutMac, lFixedShortcut.Value );
                    if ( m_oFeatureToShortcuts.TryGetValue( lFixedShortcut.Value, out List<IKeyboardShortcutMac> lAssocShortcuts ) )
                    {
                        lAssocShortcuts.Add( lFixedShortcut.Key as IKeyboardShortcutMac);
                    }
                    else
                    {
                        m_oFeatureToShortcuts.Add( lFixedShortcut.Value, new List<IKeyboardShortcutMac> { lFixedShortcut.Key as IKeyboardShortcutMac } );
                    }
                }
            }

            if ( lShortcuts != null )
            {
                foreach ( var lFeatureShortcut in lShortcuts )
                {
                    var feature = lFeatureShortcut.Key;
                    // Cast is lazy, so each element is converted in the loop below and must
                    // implement IKeyboardShortcutMac.
                    var shortcuts = lFeatureShortcut.Value.Cast<IKeyboardShortcutMac>();

                    // Registers the feature even if every one of its shortcuts is later skipped.
                    if ( !m_oFeatureToShortcuts.ContainsKey( feature ) )
                    {
                        m_oFeatureToShortcuts.Add( feature, new List<IKeyboardShortcutMac>() );
                    }

                    foreach ( var lShortcut in shortcuts )
                    {
                        // A file entry for a fixed key is never added, whatever feature it names.
                        if ( m_oShortcutPermissions.FixedShortcuts.ContainsKey( lShortcut ) )
                        {
                            // Only a mismatching feature is logged; a repeat of the fixed binding
                            // is skipped silently.
                            if ( feature != m_oShortcutPermissions.FixedShortcuts[lShortcut] )
                            {
                                PDFUtil.Report.MsgSilent( "ShortcutManager", "Failed to load fixed shortcut: " + lShortcut.DisplayString + " -> " + feature );
                            }
                        }
                        else if ( m_oShortcutToFeature.ContainsKey( lShortcut ) )
                        {
                            // The first binding read wins, and the later claim on the same
                            // shortcut is logged and dropped.
                            PDFUtil.Report.MsgSilent( "ShortcutManager", "Failed to load duplicate shortcut: " + lShortcut.DisplayString + " -> " + feature );
                        }
                        else
                        {
                            // Both maps are updated together so they stay mirror images.
                            m_oShortcutToFeature.Add( lShortcut, feature );
                            m_oFeatureToShortcuts[feature].Add( lShortcut );
                        }
                    }
                }
            }

            ShortcutsUpdated?.Invoke();
        }

        /// <summary>
        /// Returns the first listed shortcut, which is the fixed one if it exists because fixed
        /// shortcuts are added first; null for an unknown feature or an empty list.
        /// </summary>
        internal IKeyboardShortcutMac GetShortCut( String pFeature )
        {
            if ( m_oFeatureToShortcuts.TryGetValue( pFeature, out List<IKeyboardShortcutMac> lShortcuts ) )
            {
                return lShortcuts.FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Gives String.Empty rather than null for an unmapped shortcut.
        /// </summary>
        public String GetShortcutTarget( IKeyboardShortcutMac pShortcut )
        {
            if ( m_oShortcutToFeature.TryGetValue( pShortcut, out String lFeature ) )
            {
                return lFeature;
            }

            return String.Empty;
        }

        /// <summary>
        /// Both properties return the same instance, so writes through one change what the other
        /// reads.
        /// </summary>
        public IKeyboardShortcutWriter KeyboardShortcutWriter { get { return m_oKeyboardShortCutLoader; } }
        public IKeyboardShortcutLoader KeyboardShortcutLoader { get { return m_oKeyboardShortCutLoader; } }

        /// <summary>
        /// Membership test only; it ignores the loaded maps, so an enabled feature may have no
        /// shortcut.
        /// </summary>
        public Boolean IsShortcutEnabledFeature(String pKey)
        {
            return EDIT_SHORTCUT_FEATURES.Contains(pKey);
        }
    }
}
