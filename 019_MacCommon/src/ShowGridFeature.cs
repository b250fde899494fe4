/*
 * Toggle command bound to the ShowGrid preference stored in Keg.
 */
using System;
using Mirilix.Framework.Views;
using static Mirilix.PDF.APreferences;
using Mirilix.Apple.Resources;
using Mac.Common.Application;
using Mac.Common.User;

namespace Mac.Common
{
	public class ShowGridFeature : AToggleFeature
	{
		public ShowGridFeature () : base("Toggle.MarkupSnap", string.Empty, Resources.StrShowGrid)
		{
		}

		protected override void FeatureHandler (object sender, EventArgs e)
		{
			// The base flips ShowGrid and refreshes the display; the active document canvas is
			// then refreshed too so the grid change is drawn.
			base.FeatureHandler (sender, e);

			IDocumentContext ctx = AApplicationMac.Core.ActiveDocumentContext;

			if (ctx != null)
			{
				var docCanvas = ctx.DocumentCanvas as IDocumentCanvas;
				docCanvas.Refresh ();
			}
		}

		protected override bool ToggleValue {
			get {
				return Keg.ShowGrid;
			}
			set {
				Keg.ShowGrid = value;
			}
		}
	}
}
