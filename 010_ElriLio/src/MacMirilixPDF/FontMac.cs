/*
 * Wraps an AppKit NSFont behind the IBBFont interface so GraphicsAdapterMac can return the system
 * fonts it creates. The constructor sets the wrapped font once, and the Font property reads it
 * back.
 */
using System;
using AppKit;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace MacMirilixPDF
{
	public class FontMac : IBBFont
	{
        public FontMac(NSFont pFont)
        {
            Font = pFont;
        }

        /// <summary>
        /// The setter is private, so only the constructor assigns the font and it stays fixed for
        /// the object's lifetime.
        /// </summary>
        public NSFont Font { get; private set; }

		#region IBBFont implementation

		public IBBFont Clone (float pSize)
		{
			throw new NotImplementedException ();
		}

		public Mirilix.Core.Graphics.BBSizeF MeasureText (string pText)
		{
			throw new NotImplementedException ();
		}

		public string Name {
			get {
				throw new NotImplementedException ();
			}
		}

		public float Size {
			get {
				throw new NotImplementedException ();
			}
		}

		public bool Bold {
			get {
				throw new NotImplementedException ();
			}
		}

		public bool Italic {
			get {
				throw new NotImplementedException ();
			}
		}

		public bool Underline {
			get {
				throw new NotImplementedException ();
			}
		}

		public bool Strickout {
			get {
				throw new NotImplementedException ();
			}
		}

		#endregion
	}
}
