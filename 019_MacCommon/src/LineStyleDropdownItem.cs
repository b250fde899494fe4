/*
 * Line style model used as a dropdown entry, pairing a name and description with a preview image
 * and the style data.
 */
using System;
using ValviDor.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Interfaces;
using Mac.Common.UI.Icons;

namespace Mac.Common
{
	public class LineStyleDropdownItem: ILineStyleModel
	{
		public string Name { get; set; }
		public string Description { get; set; }
		internal DarkLightImage Preview { get; }
		public ILineStyle Data { get; set; }

		internal LineStyleDropdownItem(string pTitle, string pDescription, DarkLightImage pImage, ILineStyle pData)
		{
			Preview = pImage;
			Name = pTitle;
			Description = pDescription;
			Data = pData;
		}

		public bool Equals(ILineStyleModel other)
		{
			// Two entries are equal when their names match ordinally and their style data is
			// equal; description and preview are ignored.
			return other != null && (string.Equals(other.Name, Name) && Equals(other.Data, Data));
		}
	}
}
