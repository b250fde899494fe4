/*
 * Asks for a studio ID. Every edit of the input field is copied into the view model's StudioID,
 * and OK then runs the join command.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using System.Collections.Generic;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
	public class JoinByIDDialog :TextInputDialog
	{
		#region Fields
		private readonly String _labelText = Resources.StrStudioIDColon;
		#endregion
		public JoinByIDDialog (JoinByIDViewModel pViewModel): base(Resources.StrJoin)
		{
			this.LeadingLabel.StringValue = this._labelText;
			this.InputTextField.Changed += (sender, e) => {
				pViewModel.StudioID = InputTextField.StringValue;
			};

            this.ViewModel = pViewModel;
		}
	
        #region Properties

        public JoinByIDViewModel ViewModel { get; private set;}

		/// <summary>
		/// The measured width of the single label plus 20 of padding, so a measured 80 gives 100.
		/// </summary>
		protected override int LeadingLabelWidth { 
			get { 
				List<String> labelTexts= new List<String> ();
				labelTexts.Add (this._labelText);
				int width = MacUIControls.TextRenderingUtilities.MeasureMaximumTextWidth (labelTexts, false);
				return width + 20;
			} 
		}

		protected override bool HasCancelButton { get { return true; } }
        #endregion

		public async override void OkPressed()
		{
			// The base OK handling runs first, and the join command starts only after it returns.
			base.OkPressed ();
			await this.ViewModel.JoinByIDCommand.ExecuteAsync (null);
		}
    }
}
