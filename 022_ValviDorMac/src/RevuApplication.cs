/*
 * Supplies the ValviDor-specific values of the Mac application on top of AApplicationMac: window
 * title, log file name, application type and a false reader flag. Factory and dock-tab lookups
 * read the static Redline.Factory, and annotation switch requests are forwarded to Redline.Core,
 * so the factory has to be assigned before these members run.
 */
namespace ValviDor.Mac
{
    using global::Mac.Common.Application;
    using Framework;
    using System.Collections.Generic;
    using Framework.Settings;
    using Foundation.Core;
    using Foundation;
    using Foundation.Extensions;
    using Foundation.Core.DockTabs;
    using Redline = Mirilix.Framework.Redline;

    public class RevuApplication : AApplicationMac
    {
        public RevuApplication()
        {
        }

        public override string Title
        {
            get { return "ValviDor"; }
        }

        override public string LogFileName
        {
            get { return "RevuLog.log"; }
        }

        public override ICoreClassFactory GetFactory()
        {
            return Redline.Factory;
        }

        public override IDockTabs RegisterDockTabs()
        {
            // The as-cast gives null if the registered factory is of any other type, and
            // GetDockTabs would then throw.
            var factory = Redline.Factory as RevuFactory;
            var dockTabs = factory.GetDockTabs();
            return dockTabs;
        }

        public override ApplicationType ApplicationType
        {
            get { return ApplicationType.Revu; }
        }

        public override void ApplicationInitialize()
        {
            base.ApplicationInitialize();
        }

        public override void OnInitialize()
        {
            // Base initialization runs first, then the main window controller's own OnInitialize,
            // after casting MainController to MainWindowController.
            base.OnInitialize();
            (ValviDor.Mac.MainWindowController.MainController as ValviDor.Mac.MainWindowController).OnInitialize();
        }

        public override void DoAnnotationPrimarySwitch(Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            Redline.Core.DoAnnotationPrimarySwitch(pAnnotation);
        }

        public override void DoAnnotationsSwitch(List<Mirilix.PDF.Annotations.Annotation> pAnnotations)
        {
            Redline.Core.DoAnnotationsSwitch(pAnnotations);
        }

        public override void PresentToolSetImportedAlert()
        {
            // nothing to do happens here
        }

        public override bool IsReader { get { return false; } }
    }
}
