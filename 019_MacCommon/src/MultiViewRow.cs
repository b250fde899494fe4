/*
 * Lays out a horizontal row of child views described by parallel arrays that subclasses fill:
 * Views, optional visual-format Widths, Paddings around the views, and optional fixed Heights.
 * After setting these, a subclass calls UpdateViews to rebuild the row or UpdateView to swap one
 * child. Both end in ResetConstraints, which turns the arrays into one visual-format string and
 * centres each child vertically. GetCellTextView and GetCellImageView build children ready for
 * Auto Layout, with a dimmed look when disabled.
 */
using System;
using System.Text;
using AppKit;
using ElriLio.UIControls;
using Mirilix.Studio.Client.SDK;
using CoreGraphics;
using Foundation;
using PlatformCommon;

namespace Mac.Common
{
	public abstract class MultiViewRow : NSView
	{
		private float _previousFrameWidth = -1;

		protected MultiViewRow()
		{
		}

		protected string[] Paddings { get; set; }

		protected string[] Widths { get; set; }

		protected float[] Heights { get; set; }
		protected NSView[] Views { get; set; }

		private void ResetConstraints()
		{
			if (Views == null)
			{
				return;
			}

			// Paddings needs one entry before each view plus one after the last, so two views need
			// two Widths and three Paddings.
			if (Views.Length != Widths.Length || Views.Length != (Paddings.Length - 1))
			{
				throw new InvalidArgumentException();
			}

			var viewToMarginConstraints = new NSLayoutConstraint[Views.Length];
			var viewNames = new NSString[Views.Length];
			var constraintsText = new StringBuilder($"|{Paddings[0] ?? string.Empty}");
			for (var i = 0; i < Views.Length; i++)
			{
				Views[i].TranslatesAutoresizingMaskIntoConstraints = false;
				viewNames[i] = new NSString($"view{i}");
				// With Paddings ["-4-","-8-","-4-"] and Widths ["(50)",null], the finished string
				// is "|-4-[view0(50)]-8-[view1]-4-|", because null entries add nothing.
				constraintsText.Append($"[{viewNames[i]}{Widths[i] ?? string.Empty}]{Paddings[i+1] ?? string.Empty}");
				viewToMarginConstraints[i] = NSLayoutConstraint.Create(Views[i], NSLayoutAttribute.CenterY,
					NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0);
			}

			if (Heights != null)
			{
				for (int i = 0; i < Heights.Length; i++)
				{
					// Heights applies by index, so entry i fixes the height of Views[i].
					AddConstraint(NSLayoutConstraint.Create(Views[i], NSLayoutAttribute.Height, NSLayoutRelation.Equal, (nfloat)1, Heights[i]));
				}
			}

			constraintsText.Append("|");

			var viewDictionary = NSMutableDictionary.FromObjectsAndKeys(Views, viewNames);
			var viewConstraints = NSLayoutConstraint.FromVisualFormat(constraintsText.ToString(), 0, null, viewDictionary);
			AddConstraints(viewConstraints);
			AddConstraints(viewToMarginConstraints);
		}

		protected void UpdateViews()
		{
			if (Views == null)
			{
				return;
			}

			foreach (var subview in Subviews)
			{
				subview.RemoveFromSuperview();
			}
			for (int i = 0; i < Views.Length; i++)
			{
				AddSubview(Views[i]);
			}
			ResetConstraints();
		}

		protected void UpdateView(int pIndex, NSView pView)
		{
			// An index past the end is ignored rather than growing Views.
			if (pIndex >= Views.Length)
			{
				return;
			}

			Views[pIndex]?.RemoveFromSuperview();
			Views[pIndex] = pView;
			AddSubview(pView);
			ResetConstraints();
		}

		protected BBStyledTextLabel GetCellTextView(string pText, bool pIsEnabled = true)
		{
			var textRow = new BBStyledTextLabel(pText)
			{
				TranslatesAutoresizingMaskIntoConstraints = false
			};
			((NSTextFieldCell)textRow.Cell).UsesSingleLineMode = true;
			((NSTextFieldCell)textRow.Cell).LineBreakMode = NSLineBreakMode.TruncatingMiddle;

			if (!pIsEnabled)
			{
				// The enabled text colour is captured once, and the disabled colour is derived
				// from that captured value whenever the state is read.
				var oldColor = textRow.State.TextColor.Invoke();
				var newState = new UIState
				{
					TextColor = () => { return DefaultColors.GetDisabledColor(oldColor); },
					Font = textRow.State.Font,
					BackgroundColor = textRow.State.BackgroundColor,
					ForegroundColor = textRow.State.ForegroundColor
				};
				textRow.SetState(newState);
			}

			return textRow;
		}

		protected NSImageView GetCellImageView(IThemedIcon pIcon, bool pIsEnabled = true)
		{
			if (pIsEnabled)
			{
				return new NSImageView
				{
					Image = pIcon.GetImage(),
					TranslatesAutoresizingMaskIntoConstraints = false
				};
			}
			else
			{
				return new Common.UI.Icons.DisabledImageView(pIcon)
				{
					TranslatesAutoresizingMaskIntoConstraints = false
				};
			}
		}
	}
}
