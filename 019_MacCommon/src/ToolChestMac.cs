/*
 * Mac tool chest: defines the detail-mode columns, finds the bundled toolset folder, and keeps the
 * recents toolset in step with annotation events. An added markup annotation that passes the
 * filters is added to recents on the main thread. An updated one either updates its matching item
 * and refreshes the toolsets, or is added as a new recents item. Both handlers skip work while
 * batch annotation queueing is active, for annotations in temporary documents, and for text
 * markup. m_bUpdating makes the update handler ignore update events raised while it is running.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using System.IO;
using Xamarin.Sparkle;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Framework.Util;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Common;
using Mirilix.MacCommon;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Registration;
using Mirilix.PDF.Util;
using Mirilix.Core.PDF;
using Mirilix.Core.PDF.Outlines;
using ValviDor.Model.Core;
using ValviDor.Model.PDF;
using PlatformCommon;
using PlatformCommon.ToolChest;
using MacCommon;
using PlatformCommon.Localization;
using Redline = Mirilix.Framework.Redline;

namespace Mac.Common
{
    public class ToolChestMac : PlatformCommon.ToolChest.ToolChest
	{
		public const string TOOL_SET_EXTENSION = ".btx";
        private const string TOOL_SET_RESOURCE_FOLDER_NAME = "Toolsets";
        const int FONT_SIZE = 11;


        private List<PlatformCommon.ToolChest.ToolChestColumn> m_oColumns;

        private bool m_bUpdating;

        public ToolChestMac()
        {
            m_oColumns = new List<PlatformCommon.ToolChest.ToolChestColumn>();
            // Column 0 has an empty header and is 32 wide; columns 1 to 3 are subject, comments
            // and label, at 100, 160 and 80 wide.
            m_oColumns.Add(new PlatformCommon.ToolChest.ToolChestColumn(0, string.Empty, 32, false, FONT_SIZE));
            m_oColumns.Add(new ToolChestSubjectColumn(1, 100, true, FONT_SIZE));
            m_oColumns.Add(new ToolChestCommentsColumn(2, 160, true, FONT_SIZE));
            m_oColumns.Add(new ToolChestLabelColumn(3, 80, true, FONT_SIZE));
            Mirilix.Framework.Redline.Core.Documents.OnAnnotationAdd += Documents_OnAnnotationAdd;
            Mirilix.Framework.Redline.Core.Documents.OnAnnotationUpdate += Documents_OnAnnotationUpdate;
            DefaultItemDisplayMode = ToolChestItem.ToolChestItemDisplayMode.Icon;
        }

        public override List<PlatformCommon.ToolChest.ToolChestColumn> GetDetailsModeColumns()
        {
            return m_oColumns;
        }


        public override string DefaultToolSetDirectory
        {
            get
            {
                // Looks for .btx files in the Toolsets folder of the English localization and uses
                // the folder of the first one found.
                string[] resourcePathsInEn = NSBundle.MainBundle.PathsForResources("btx", TOOL_SET_RESOURCE_FOLDER_NAME, "en");
                if (resourcePathsInEn.Length > 0)
                {
                    return Path.GetDirectoryName(resourcePathsInEn[0]);
                }

                // With no match, falls back to Resources/en.lproj/Toolsets without checking that
                // the path exists.
                return Path.Combine(NSBundle.MainBundle.ResourcePath, "en.lproj", TOOL_SET_RESOURCE_FOLDER_NAME);
            }
        }

        protected override void CopyDefaultToolSetFiles()
		{
			LocalizationUtilities.DeployLocalizedFiles(LocalizationUtilities.LocalizedFileTypes.Toolsets);
		}

        protected override PlatformCommon.ToolChest.ToolSetRecents CreateRecentToolSet()
        {
            // Stores the new toolset in RecentsToolSet; the add handler does nothing until it is
            // set.
            RecentsToolSet = new PlatformCommon.ToolChest.ToolSetRecents();
            return RecentsToolSet;
        }

        void Documents_OnAnnotationAdd(Annotation pAnnotation)
        {
            if(RecentsToolSet != null)
            {
                if(RecentsToolSet.Hidden)
                {
                    return;
                }
                AnnotationMarkup annotationMarkup = pAnnotation as AnnotationMarkup;
                // Replies are skipped unless grouped, along with non-markup annotations, temporary
                // documents and text markup.
                if (Redline.Core.BatchAnnotationManager.AnyQueueing || annotationMarkup == null || 
                        annotationMarkup.Document.IsTemp ||
                        (annotationMarkup.InReplyTo != null && !annotationMarkup.IsGrouped) ||
                        annotationMarkup.IsTextMarkup)
                {
                    return;
                }

                MainThreadInvoker.ExecuteOnMainThread(() => AddRecentsItem(pAnnotation), false);
            }
        }

        /// <summary>
        /// Unlike the add handler, this one does not check RecentsToolSet, and it lets replies
        /// through only when IsGroupedChild is true.
        /// </summary>
        void Documents_OnAnnotationUpdate(Annotation pAnnotation)
        {
            try
            {
                if (!Redline.Core.BatchAnnotationManager.AnyQueueing && pAnnotation != null && !m_bUpdating)
                {
                    try
                    {
                        AnnotationMarkup annotationMarkup = pAnnotation as AnnotationMarkup;
                        if (annotationMarkup == null)
                        {
                            return;
                        }

                        if (annotationMarkup.InReplyTo != null && !annotationMarkup.IsGroupedChild )
                        {
                            return;
                        }

                        if (annotationMarkup.IsTextMarkup)
                        {
                            return;
                        }
                        // Set before any work so update events raised while this block runs are
                        // ignored; the finally clause clears it on every path out.
                        m_bUpdating = true;
                        // Measure count annotations are never put into recents.
                        if (!pAnnotation.Document.IsTemp && !(annotationMarkup is AnnotationMeasureCount))
                        {
                            // When UpdateItem returns null the annotation is added as a new
                            // recents item; otherwise the toolsets are refreshed.
                            if (UpdateItem(pAnnotation) == null)
                            {
                                MainThreadInvoker.ExecuteOnMainThread(() => AddRecentsItem(pAnnotation), false);
                            }
                            else
                            {
                                RefreshToolSets();
                            }
                        }
                    }
                    finally
                    {
                        m_bUpdating = false;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are reported and not rethrown, so a failed update does not reach the code
                // that raised the event.
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Left empty, so no file is marked to be skipped.
        /// </summary>
        protected override void SetSkipBackup(string pFile)
        {
        }
    }
}
