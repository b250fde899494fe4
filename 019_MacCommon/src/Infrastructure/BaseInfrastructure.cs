using CoreGraphics;
using Foundation;
using ElriLio.PDF.Adapter;

namespace Mac.Common.Infrastructure
{
	/*
	 * All mac infrastructure objects share a common initialization scheme. This class takes care of that.
	 */
	public class BaseInfrastructure
	{
		/**************************************************************************************/
		#region Construction
		/**************************************************************************************/

		public BaseInfrastructure()
		{
			// Setup the adapters
			Mirilix.PDF.Adapter.Adapters.PlatformAdapter = new PlatformAdapterMac();
		}
		#endregion Construction
		
	}
}
