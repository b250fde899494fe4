/*
 * Feeds directory view models to an outline view. It decides which rows can expand and gives the
 * property path used to read a directory's children. A root directory always expands, a directory
 * expands only when its loaded Directories result is non-empty, and every other item is a leaf.
 */
using System.Linq;
using AppKit;
using Mirilix.Core.Localization;
using ValviDor.ViewModel.Core.Studio;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio
{
    public class DirectoryOutlineDataSource : ABindableOutlineDataSource<IStudioItemViewModel>
    {
        public DirectoryOutlineDataSource(NSOutlineView view) : base(view)
        {
        }

        public override bool ChildExpands(IStudioItemViewModel pChild)
        {
            switch (pChild)
            {
                // The root case is checked first, so a root item matches here even if it is also a
                // directory.
                case IRootDirectoryViewModel _:
                    return true;
                case IDirectoryViewModel directory:
                    // A null Result, meaning not yet loaded, compares as false, the same as an
                    // empty list.
                    return directory.Directories.Result?.Any() == true;
                default:
                    return false;
            }
        }

        public override string GetChildrenPropertyName(IStudioItemViewModel pParent)
        {
            switch (pParent)
            {
                case IDirectoryViewModel _:
                    // Produces "Directories.Result". Returning null for other items means they
                    // supply no children.
                    return string.Join(".", nameof(IDirectoryViewModel.Directories), "Result");
                default:
                    return null;
            }
        }
    }
}
