/*
 * Supplies the ValviDor-specific answers to the Mac application base: title, log file name,
 * application type, not a reader, and the factory and dock tabs taken from Redline.Factory.
 * Initialization runs the base first and then the main window controller's own setup, so that
 * controller must already exist. Markup selection switches are passed straight to Redline.Core,
 * and file extensions are checked against a set.
 */
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Foundation.Core.DockTabs;
using Mirilix.Framework;
using ElriLio.UIControls;
using ElriLio.Utilities;
using Mirilix.PDF.Annotations;
using ValviDor.Mac;
using Mac.Common;
using Mac.Common.Application;
using Mac.Common.Views;

namespace ValviDor.Mac
{
    public class RevuApplication : AApplicationMac
    {
        public RevuApplication()
        {
        }

        public override string Title
        {
            get { return "ValviDor"; }
        }

        public override string LogFileName
        {
            get { return "RevuLog.log"; }
        }

        public override ICoreClassFactory GetFactory()
        {
            return Redline.Factory;
        }

        public override IDockTabs RegisterDockTabs()
        {
            // Redline.Factory must be a RevuFactory here; otherwise the as-cast gives null and
            // this call throws.
            return (Redline.Factory as RevuFactory).GetDockTabs();
        }

        public override ApplicationType ApplicationType
        {
            get
            {
                return ApplicationType.MacRevu;
            }
        }

        public override void ApplicationInitialize()
        {
            base.ApplicationInitialize();
        }

        public override void OnInitialize()
        {
            base.OnInitialize();

            (ValviDor.Mac.MainWindowController.MainController as ValviDor.Mac.MainWindowController)
                .OnInitialize();
        }

        public override void DoAnnotationPrimarySwitch(Annotation pAnnotation)
        {
            Mirilix.Framework.Redline.Core.DoAnnotationPrimarySwitch(pAnnotation);
        }

        public override void DoAnnotationsSwitch(List<Annotation> pAnnotations)
        {
            Mirilix.Framework.Redline.Core.DoAnnotationsSwitch(pAnnotations);
        }

        public override void PresentToolSetImportedAlert()
        {
            
        }

        /// <summary>
        /// The set holds lower-case extensions with their dot, as PlatformCommonUtilities.IsValidFile
        /// reads them.
        /// </summary>
        public override bool IsValidFileExtension(string pExt, HashSet<string> pExtensions)
        {
            // GetExtension takes the part from the last dot on, so "Plan.PDF" becomes ".pdf" and
            // matches; a null set returns false rather than throwing.
            return pExtensions != null && pExtensions.Contains(System.IO.Path.GetExtension(pExt).ToLower());
        }

        public override bool IsValidFileExtension(string pExt)
        {
            return IsValidFileExtension(pExt, ValidExtensions());
        }

        public override bool IsReader
        {
            get
            {
                return false;
            }
        }
    }
}
