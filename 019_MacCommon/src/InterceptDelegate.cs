using AppKit;

namespace Mac.Common
{
	public class InterceptDelegate : NSTextFieldDelegate
	{
		/// <summary>
		/// Returning false leaves tab and return to their default handling, so focus can still move
		/// out of the field.
		/// </summary>
		public override bool DoCommandBySelector(NSControl control, NSTextView textView, ObjCRuntime.Selector commandSelector)
		{
            //Do not swallow tab or return. Let them do their default job.
			return false;
		}

		/// <summary>
		/// Refusing to begin editing keeps a field editor from taking first responder and
		/// swallowing key presses.
		/// </summary>
		public override bool TextShouldBeginEditing(NSControl control, NSText fieldEditor)
		{
			return false;
		}
	}
}
