/*
 * Platform hooks for rich text editing: create a text input view in a frame for an interaction,
 * add it, and set it up for forms.
 */
using Mirilix.PDF.Annotations;
using Mirilix.Core.Graphics;

namespace PlatformCommon
{
	public interface IAEditRichTextPolicy
	{
		ITextInputView CreateTextInputView (BBRectangleF pFrame, AEditRichText pInteraction);
		void AddTextInputView (ITextInputView pView);
		void SetupViewForForms(ITextInputView pView);
	}
}
