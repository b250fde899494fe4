/*
 * An outline data source for studio items that decides which rows get a disclosure triangle and
 * which bound property holds each directory's children.
 */
using System.Linq;

using AppKit;

using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace Mac.Common.UI.View.Studio
{
	public class FileOutlineDataSource : Xamarin.Forms.Mac.ABindableOutlineDataSource< IStudioItemViewModel >
	{
		public FileOutlineDataSource( NSOutlineView view ) : base( view )
		{
		}

		public override bool ChildExpands( IStudioItemViewModel pChild )
		{
			if( pChild is IRootDirectoryViewModel )
			{
				// Root directories can always expand, even before their items load.
				return true;
			}

			if( pChild is IDirectoryViewModel collection )
			{
				// Not yet loaded (null) and empty lists both count as not expandable.
				var documents = collection.Items.Result;
				if( documents == null )
				{
					return false;
				}

				return documents.Any();
			}

			return false;
		}

		public override string GetChildrenPropertyName( IStudioItemViewModel pParent )
		{
			if( pParent is IDirectoryViewModel )
			{
				// Children come from the path "Items.Result", and non-directories return null.
				return string.Join( ".", nameof(IDirectoryViewModel.Items), nameof(IDirectoryViewModel.Items.Result) );
			}

			return null;
		}
	}
}
