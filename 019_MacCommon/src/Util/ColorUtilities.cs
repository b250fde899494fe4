/*
 * Declares the static class ColorUtilities in Mac.Common.Util; it has no members.
 */
using AppKit;
using Mirilix.PDF;
using static Mirilix.PDF.Page;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFTypes.Annotations;
using Mirilix.PDF.PDFTypes.Context;
using Mirilix.PDF.PDFTypes.Graphics;
using Mirilix.PDF.Security;

namespace Mac.Common.Util
{
	public static class ColorUtilities
	{
	}
	
}
