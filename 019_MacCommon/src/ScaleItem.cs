/*
 * Wraps a page scale mode so it can sit in a dropdown, with ToString supplying the localized label
 * the user sees.
 */
using AppKit;
using Foundation;
using ObjCRuntime;

using Mirilix.PDF;
using Mirilix.Framework.Views;
using Mirilix.PDF.Actions;
using Mirilix.Core.Graphics;

using PlatformCommon;

using Mirilix.Apple.Resources;

using MacUIControls;

using Mac.Common.Application;

namespace Mac.Common
{
	public class ScaleItem
	{
		public enum ScaleItemEnum
		{
			FitPage,
			ActualSize,
			FitWidth,
			InheritZoom
		}

		ScaleItemEnum m_eScale;

		public ScaleItem (ScaleItemEnum pScale)
		{
			this.m_eScale = pScale;
		}

		public ScaleItemEnum Scale { get {
				return this.m_eScale;
			} }

		public override string ToString ()
		{
			switch (this.m_eScale) {
			// Any value outside the four named modes falls through to the Fit Page label.
			default:
			case ScaleItemEnum.FitPage:
				return Resources.StrFeatureFitPage;

			case ScaleItemEnum.ActualSize:
				return Resources.StrFeatureActualSize;

			case ScaleItemEnum.FitWidth:
				return Resources.StrFeatureFitWidth;

			case ScaleItemEnum.InheritZoom:
				return Resources.StrInheritZoom;
			}
		}
	}
}
