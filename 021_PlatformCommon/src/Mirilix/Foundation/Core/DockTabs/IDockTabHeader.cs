/*
 * Declares the settable text, image and orientation of a dock tab's header.
 */
using Mirilix.Apple.PDF;
using Mirilix.Core.Application;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Views;

namespace Mirilix.Foundation.Core.DockTabs
{
	public interface IDockTabHeader
	{
		TabOrientation Orientation { get; set; }

		string Text { get; set; }

		IBBImage Image { get; set; }
	}
}
