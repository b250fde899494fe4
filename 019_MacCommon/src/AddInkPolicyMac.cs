/*
 * Mac ink policy that always asks for the ink path to be drawn, while its constructor, Init and
 * drawing-layer setup do nothing.
 */
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mac.Common.Application;
using PlatformCommon;

namespace Mac.Common
{
	public class AddInkPolicyMac : IAddInkPolicy
	{
		public AddInkPolicyMac (AddInkTablet pInteraction) 
        {

		}

		#region IAddInkPolicy

		public bool ShouldDrawPath
		{
			get { return true; }
		}

		#endregion

		#region IAddInkPolicy implementation

		public void Init (DrawSmoothCurve pDrawSmoothCurve)
		{

		}

		public void SetupDrawingLayer ()
		{

		}

		#endregion
}
}
