using System;
using Mirilix.Types.Core.Enums;

namespace ValviDor.Model.Core.Interfaces
{
	/// <summary>
	/// Converts between PDF points and the application's chosen units, and names those units.
	/// </summary>
	public interface IAppUnitConverter
	{
		string ApplicationUnitsName { get; }

		string GetApplicationUnitName(UnitsEnu pType);

		float ConvertPointsToUnits(float pPoints);

		float ConvertUnitsToPoints(float pUnits);
	}
}
