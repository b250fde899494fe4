// Stand-in for the PDF engine: recolouring a page's content (the colours found and what they become).
using System.Collections.Generic;
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.PDFGraphics.Cleanse
{
	/// <summary>One colour of the page's content and the colour it is to become.</summary>
	public partial class CleanseColorItem
	{
		public CleanseColorItem (BBColor pColor) { Color = pColor; NewColor = pColor; }
		public BBColor Color { get; }
		public BBColor NewColor { get; private set; }

		/// <summary>The new colour, except that white stays white.</summary>
		public void SetNewColorWhiteCheck (int pArgb) => SetNewColorWhiteCheck (BBColor.FromArgb (pArgb));
		public void SetNewColorWhiteCheck (BBColor pColor) => NewColor = Color.R == 255 && Color.G == 255 && Color.B == 255 ? Color : pColor;
	}

	/// <summary>Images are mapped between two colours: dark pixels to From, light ones to To.</summary>
	public partial class ColorInterpolation
	{
		public ColorInterpolation (BBColor pFrom, BBColor pTo) { From = pFrom; To = pTo; }
		public BBColor From { get; }
		public BBColor To { get; }
	}

	/// <summary>A recolouring of one page: the colours its content uses (none are read here) and the settings to apply.</summary>
	public partial class PDFCleanseColorProcess
	{
		public PDFCleanseColorProcess (Page pPage, int pLayerID) { Page = pPage; }
		public Page Page { get; }
		public Dictionary<int, CleanseColorItem> ColorDictionary { get; } = new Dictionary<int, CleanseColorItem> ();
		public BBColor? BackgroundColor { get; private set; }

		public void SetColorScaleImage (ColorInterpolation pScale, bool pGray) { }
		public void SetBackgrounColor (BBColor pColor) => BackgroundColor = pColor;
		public void RunProcess () { }
	}
}

namespace Mirilix.PDF
{
	public partial class Page
	{
		/// <summary>Turns the page's content into one form object on the layer; the stand-in has no content streams to move.</summary>
		public bool PageToFormObjOnPage (object pBlendMode, float pOpacity, BBColor pBackground, bool pRebuild, int pLayerID) => true;

		public Mirilix.PDF.PDFGraphics.Cleanse.PDFCleanseColorProcess ProcessColorBegin (int pLayerID) => new Mirilix.PDF.PDFGraphics.Cleanse.PDFCleanseColorProcess (this, pLayerID);
	}
}
