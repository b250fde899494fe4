/*
 * Builds a read-only properties panel with one right-aligned label and selectable text row per
 * view model label, stacked vertically above the button strip. The label column width comes from
 * the widest label text, at least 90, and the dialog width from the union of the laid-out subview
 * frames. The OK button is retitled to close.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using Mirilix.Core.Application;
using MacUIControls;
using Mirilix.Core.Application.ViewModel;
using ValviDor.ViewModel.Core;
using Mirilix.Apple.Resources;
using System.Text;

namespace Mac.Common
{
	public class ProjectDocumentPropertiesDialog : BBPanel
	{
		const int DIALOG_WIDTH_LOWER_BOUND = 450;

		NativeControlFactory _nativeFactory;
		int _labelWidth;

		public ProjectDocumentPropertiesDialog(ProjectDocumentPropertiesViewModel pViewModel)
            : base(Resources.StrProperties)
		{
			ViewModel = pViewModel;

			// Minimum label column width; DetermineLabelWidth only raises it.
			_labelWidth  = 90;
			_nativeFactory = new NativeControlFactory();

			InitializeUI();
		}

		public ProjectDocumentPropertiesViewModel ViewModel { get; private set; }

		void InitializeUI()
		{
			DetermineLabelWidth();

			var viewCount = ViewModel.Labels.Count;
			string formatStr = "-[{0}(==20)]";

			// One extra slot holds the button strip so it can be named in the same visual-format
			// string.
			NSObject[] valueArray = new NSObject[viewCount + 1];
			NSString[] keyArray = new NSString[viewCount + 1];
			valueArray[viewCount] = ButtonStrip;
			keyArray[viewCount] = new NSString("ButtonStrip");

			var biggestControlToBottomConstraint = new StringBuilder();
			// With two labels the finished string reads
			// V:|-20-[view0(==20)]-[view1(==20)]-[ButtonStrip].
			biggestControlToBottomConstraint.Append("V:|-20");

			for (int i=0; i<viewCount; i++)
			{
				var title = ViewModel.Labels[i];
				var label = InitializeLabelWithTextField(title + ":");
				label.TextField.StringValue = ViewModel.GetProperty(title);
				ContentView.AddSubview(label);
				ApplyWidthConstraint(label, 20);

				valueArray[i] = label;

				title = title.Replace (" ", string.Empty);
				// Keys use the row index, so label titles with spaces or punctuation never reach
				// the format string.
				keyArray[i] = new NSString("view" + i);

				biggestControlToBottomConstraint.Append(string.Format(formatStr, "view" + i));
			}

			biggestControlToBottomConstraint.Append("-[ButtonStrip]");
			var dict = NSMutableDictionary.FromObjectsAndKeys(valueArray, keyArray);
            var vertConstraints = NSLayoutConstraint.FromVisualFormat(biggestControlToBottomConstraint.ToString(), 0, new NSDictionary(), dict);
			ContentView.AddConstraints(vertConstraints);

			OKButton.Title = Resources.StrClose;
		}

		void DetermineLabelWidth()
		{
			var labelWidth = TextRenderingUtilities.MeasureMaximumTextWidth(ViewModel.Labels, true);
			_labelWidth = Math.Max(labelWidth, _labelWidth);
		}

		BBLabelWithTextField InitializeLabelWithTextField(string pTitle)
		{
			var label = new BBLabelWithTextField(pTitle, _nativeFactory, _labelWidth, false, 8, true);
			label.TextField.Editable = false;
			label.TextField.Selectable = true;
			label.TextField.Bezeled = false;
			label.TextField.DrawsBackground = false;
			label.TextField.LineBreakMode = NSLineBreakMode.TruncatingMiddle;
			// Reading Width here lays out and measures the rows added so far, so each text field's
			// limit reflects the dialog width at that moment.
			label.TextField.PreferredMaxLayoutWidth = Width - label.Label.PreferredMaxLayoutWidth;
			label.SetLabelAlignment(NSTextAlignment.Right);
			label.TranslatesAutoresizingMaskIntoConstraints = false;

			return label;
		}

		#region Overrides

		protected override int Width
		{
			get
			{
				ContentView.LayoutSubtreeIfNeeded();

				var collectionBounds = CGRect.Empty;
				foreach (NSView subview in ContentView.Subviews)
				{
					// The union of all subview frames gives the space the rows actually use.
					collectionBounds = CGRect.Union (collectionBounds, subview.Frame);
				}

				var width = Convert.ToInt32 (collectionBounds.Width) + 20;
				width = Math.Max (DIALOG_WIDTH_LOWER_BOUND, width);
				// E.g. frames spanning 300 points give 320, raised to the 450 minimum, then capped
				// at the base width.
				width = Math.Min (base.Width, width);

				return width;
			}
		}
		#endregion
	}
}
