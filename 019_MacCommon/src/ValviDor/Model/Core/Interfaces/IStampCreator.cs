using System.Collections.Generic;
using Mirilix.Core.Graphics;

namespace ValviDor.Model.Core.Interfaces
{
	/// <summary>
	/// Makes new stamps. A template, one of the stamps already made, gives a new stamp its size;
	/// sizes are in points and the opacity is from 0 to 1.
	/// </summary>
	public interface IStampCreator
	{
		IList<string> GetTemplateNames();

		/// <summary>
		/// The page size of the template in points, or false when there is no such template.
		/// </summary>
		bool TryGetTemplateSize(string pTemplateName, out float pWidth, out float pHeight);

		/// <summary>
		/// Makes the stamp and gives back the path of its file.
		/// </summary>
		string CreateStamp(string pSubject, string pAuthor, float pWidth, float pHeight, float pOpacity, BBColor pTextColor, BBColor pLineColor);
	}
}
