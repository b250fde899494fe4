/*
 * One drop-down entry, with a title, an image and a separate button display title.
 */
using System;
using Mirilix.Apple.PDF;

namespace Mirilix
{
	namespace Tabs
	{
		namespace Properties
		{
			public interface IDropDownListItem
			{
				String Title { get; set; }
				IBBImage Image { get; set; }
				string ButtonDisplayTitle { get; set; }
			}
		}
	}
}
