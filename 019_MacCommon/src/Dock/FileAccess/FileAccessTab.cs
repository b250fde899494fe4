/*
 * Dock tab that hosts the recent-files outline inside a scroll view and keeps it current. The
 * constructor builds the scroll view, the outline column and the first load. It then subscribes to
 * document close, the view model's recents events and its message broker, and each of these
 * triggers a full Refresh. Broken-link messages ask the user whether to drop the entry that could
 * not be opened.
 */
using Mac.Common.Application;
using MacUIControls;
using System;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Foundation.Core.FileAccess;
using VeldaTix;
using static Mirilix.Framework.Redline;
using Mirilix.PDF;
using System.Reactive;

namespace Mac.Common.Dock.FileAccess
{
    public class FileAccessTab : DockTab
    {
        public const string DOCK_TAB_KEY = "FileAccess";

        private FileAccessHostingView m_oHost;

        public FileAccessTab() : base()
        {
            NSScrollView scrollView = new NSScrollView();
            scrollView.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddSubview(scrollView);
            // The scroll view fills the tab's view; the outline is its document view and resizes
            // with it.
            ConstraintUtilities.ApplyFillConstraint(View, scrollView, View);

            scrollView.HasVerticalScroller = true;
            scrollView.HasHorizontalScroller = true;

            m_oHost = new FileAccessHostingView();
            m_oHost.BackgroundColor = Constants.DARK_GREY;
            m_oHost.IndentationPerLevel = 1f;
            m_oHost.HeaderView = null;
            m_oHost.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

            // Single column keyed by DOCK_TAB_KEY, which also serves as the outline column.
            NSTableColumn column = new NSTableColumn(DOCK_TAB_KEY);
            column.HeaderCell.StringValue = Resources.StrRecents;
            m_oHost.AddColumn(column);
            scrollView.DocumentView = m_oHost;
            m_oHost.OutlineTableColumn = column;

            m_oHost.Refresh();

            // Close notifications are wired only when the Redline core exists.
            if (Core != null)
                Core.Documents.OnDocClosed += Documents_OnDocClosed;

            IFileAccessViewModel viewModel = Mirilix.Framework.Redline.Factory.FileAccessFactory.FileAccessViewModel;
            viewModel.OnRecentsUpdated += () => { m_oHost.Refresh(); };
            viewModel.OnRecentItemAdded += (pItem) => { m_oHost.Refresh(); };

            // Messages from the view model's broker go to MessageHandler and errors go to
            // ExceptionHandler.
            ReactorObject obj = viewModel as ReactorObject;
            obj.MessageBroker.Subscribe(Observer.Create<IReactorMessage>(MessageHandler, ExceptionHandler));
        }

        private void MessageHandler(IReactorMessage pMessage)
        {
            switch (pMessage.Type)
            {
                case "BrokenLink":

                    // BrokenLink messages carry the recent item that could not be opened.
                    IRecentItem item = pMessage.Payload as IRecentItem;

                    string path = item.FullPath;

                    string name = item.LocalPath;
                    if (path != null && path.StartsWith("studio://"))
                        name = path;

                    string message = string.Format(Resources.UnableToOpenNameWithRemove, name);

                    Mirilix.PDF.Util.PDFUtil.Report.Err(message);

                    // Only the Yes answer removes the item's referencing files and its recents
                    // entry, then reloads the outline.
                    AApplicationMac.Core.PresentAlertViewYesNo(Resources.UnableToOpenDocument, message, () =>
                    {
                        var viewModel = Mirilix.Framework.Redline.Factory.FileAccessFactory.FileAccessViewModel;
                        viewModel.RemoveReferencingFiles(item);
                        viewModel.RemoveRecentsFile(item);

                        m_oHost.Refresh();
                    });

                    break;
            }
        }

        private void ExceptionHandler(Exception pException)
        {
            // Shows the exception text in an alert with a Close button.
            AApplicationMac.Core.PresentAlertView(Resources.FileAccessError, pException.Message, "Close");
        }

        private void Documents_OnDocClosed(Document pDocument, bool pBool)
        {
            // A closed document changes which rows are bold and carry a status icon, so the
            // outline reloads.
            m_oHost.Refresh();
        }
    }
}
