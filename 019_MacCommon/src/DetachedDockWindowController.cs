/*
 * Hosts a dock panel in its own floating window, so a dock tab can live outside the main window.
 * The parameterless constructor builds a titled, resizable window and a detached dock root placed
 * at the left. It makes the root's panel fill the window. The second constructor chains to it,
 * then applies a frame and adds one tab as the active one. SaveUserSettings and LoadUserSettings
 * persist the window frame and the dock root under a DockFloat element.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using AppKit;
using Mirilix.Foundation.Core.DockTabs;
using CoreGraphics;
using Foundation;
using Mac.Common.Dock;
using MacUIControls;

namespace Mac.Common
{
    public class DetachedDockWindowController : NSWindowController
    {
        /// <summary>
        /// Created once in the constructor; its panel is the window's only content.
        /// </summary>
        DockRoot _root = null;

        public DetachedDockWindowController() 
        {
            // Starts with an empty rectangle; the real frame comes from the second constructor or
            // LoadUserSettings.
            Window = new NSWindow(CGRect.Empty, NSWindowStyle.Titled | NSWindowStyle.Resizable, NSBackingStore.Buffered, false);
            Window.Level = NSWindowLevel.Floating;
            // Full screen can change the window level, so the handler restores Floating and brings
            // the window forward. Dispose removes the handler.
            Window.DidExitFullScreen += HandleDidExitFullScreen;
            _root = new DockRootDetached(DockPanelContainer.DockPanelPositionType.Left);
            DockPanelController panel = _root.Panel;
            panel.View.TranslatesAutoresizingMaskIntoConstraints = false;
            panel.SetupContainers();
            Window.ContentView.AddSubview(panel.View);
            // Fills the content view with the panel; this relies on autoresizing-mask constraints
            // being turned off above.
            ConstraintUtilities.ApplyFillConstraint(Window.ContentView, panel.View, Window.ContentView);
        }

        public DetachedDockWindowController(IDockTab pTab, CGRect pFrame) : this()
        {
            Window.SetFrame(pFrame, true);
            DockPanelController panel = _root.Panel;
            panel.AddTab(pTab, -1);
            // The tab is flagged active and also set as the panel's active tab.
            pTab.IsActive = true;
            panel.ActiveTab = pTab;
        }

        void HandleDidExitFullScreen(object sender, EventArgs e)
        {
            Window.Level = NSWindowLevel.Floating;
            Window.MakeKeyAndOrderFront(this);
        }

        protected override void Dispose(bool disposing)
        {
            Window.DidExitFullScreen -= HandleDidExitFullScreen;
            base.Dispose(disposing);
        }
        
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteStartElement("DockFloat");
            // Numbers are written with the current culture, which matches the double.Parse calls
            // in LoadUserSettings.
            pXmlTextWriter.WriteElementString("X", Window.Frame.Location.X.ToString());
            pXmlTextWriter.WriteElementString("Y", Window.Frame.Location.Y.ToString());
            pXmlTextWriter.WriteElementString("Width", Window.Frame.Width.ToString());
            pXmlTextWriter.WriteElementString("Height", Window.Frame.Height.ToString());

            // The dock root writes its own settings nested inside DockFloat, after the four frame
            // values.
            _root.SaveUserSettings(pXmlTextWriter);
            pXmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Expects the element written by SaveUserSettings. double.Parse throws if a child holds
        /// text that is not a number, and a missing element gives a null reference.
        /// </summary>
        public void LoadUserSettings(XElement pXmlNode)
        {
            XElement tempNode = pXmlNode.Element("X");
            double x = double.Parse(tempNode.Value);
            tempNode = pXmlNode.Element("Y");
            double y = double.Parse(tempNode.Value);
            tempNode = pXmlNode.Element("Width");
            double width = double.Parse(tempNode.Value);
            tempNode = pXmlNode.Element("Height");
            double height = double.Parse(tempNode.Value);
            // Applies the saved frame before the dock contents are restored.
            Window.SetFrame(new CGRect(x, y, width, height), true);

            // The dock root's settings are looked up as a child named DockRoot.
            tempNode = pXmlNode.Element("DockRoot");
            _root.LoadUserSettings(tempNode);
        }
    }
}
