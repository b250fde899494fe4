/*
 * Container view that accepts files dragged from outside and hands their paths to
 * DropFilesCommand. While a drag hovers, it offers a copy only if the pasteboard holds file names.
 * Just before the drop, PrepareForDragOperation asks the command whether it can take those names.
 * When that check passes, PerformDragOperation executes the command with the same array of paths.
 */
using System;
using System.Linq;
using System.Windows.Input;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Mac.Common.UI.View.Studio
{
    [Register("ExplorerView")]
    public class ExplorerView : NSView
    {
        /// <summary>
        /// Called when the view is loaded from an archive such as a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public ExplorerView(NSCoder coder) : base(coder)
        {

        }

        public ExplorerView(CGRect frameRect) : base(frameRect)
        {

        }

        public ExplorerView(IntPtr handle) : base(handle)
        {

        }

        public ExplorerView(NSObjectFlag t) : base(t)
        {

        }

        public ExplorerView()
        {

        }

        /// <summary>
        /// Receives a string array of file paths. While it is null, PrepareForDragOperation returns
        /// false.
        /// </summary>
        public ICommand DropFilesCommand { get; set; }

        [Export("prepareForDragOperation:")]
        public override bool PrepareForDragOperation(NSDraggingInfo sender)
        {
            // Returning false here makes AppKit abort the drop, so PerformDragOperation is reached
            // only when the command accepts the files.
            var files = GetFilenames(sender);
            return files != null && (DropFilesCommand?.CanExecute(files) ?? false);
        }

        [Export("performDragOperation:")]
        public override bool PerformDragOperation(NSDraggingInfo sender)
        {
            var files = GetFilenames(sender);
            DropFilesCommand.Execute(files);
            return true;
        }

        [Export("draggingEntered:")]
        public override NSDragOperation DraggingEntered(NSDraggingInfo sender)
        {
            // An empty array is treated like a missing one, and no operation is offered.
            var files = GetFilenames(sender);
            if (files == null || !files.Any())
            {
                return NSDragOperation.None;
            }

            return NSDragOperation.Copy;
        }

        /// <summary>
        /// Returns null when the pasteboard has no file-name property list that is an NSArray.
        /// Otherwise each NSString entry becomes a .NET string.
        /// </summary>
        private string[] GetFilenames(NSDraggingInfo sender)
        {
            if (!(sender.DraggingPasteboard.GetPropertyListForType(NSPasteboard.NSFilenamesType) is NSArray filenames))
            {
                return null;
            }

            return NSArray.FromArray<NSString>(filenames).Select(x => x.ToString()).ToArray();
        }
    }
}
