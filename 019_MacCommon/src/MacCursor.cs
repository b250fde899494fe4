/*
 * Holds a standard and a high-resolution NSCursor and returns the high-resolution one when the
 * platform adapter's BaseScale exceeds 1. For example, a scale of 2 selects it and a scale of 1
 * does not.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Adapter;
using Mirilix.Framework.View.Input;
using AppKit;

namespace Mac.Common
{
	public class MacCursor : ICursor
	{
		private NSCursor _cursor;
		private NSCursor _retinaCursor;

		public MacCursor(NSCursor pCursor, NSCursor pRetinaCursor)
		{
			_cursor = pCursor;
			_retinaCursor = pRetinaCursor;
		}

		public Object Cursor
		{
			get
			{
				if (Mirilix.PDF.Adapter.Adapters.PlatformAdapter.BaseScale > 1)
				{
					return _retinaCursor;
				}

				return _cursor;
			}
		}
	}
}
