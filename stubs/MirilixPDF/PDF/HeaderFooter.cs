// Stand-in for the PDF engine: page headers and footers, kept on each page as a record of what was applied, with the fields filled in (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Fonts.Cache.FontItem;

namespace Mirilix.PDF.HeaderFooter
{
	/// <summary>The page margins the header and footer text keeps to.</summary>
	public partial class Margins
	{
		float m_fTop, m_fBottom, m_fLeft, m_fRight;

		public float Top { get => m_fTop; set { IsDirty |= m_fTop != value; m_fTop = value; } }
		public float Bottom { get => m_fBottom; set { IsDirty |= m_fBottom != value; m_fBottom = value; } }
		public float Left { get => m_fLeft; set { IsDirty |= m_fLeft != value; m_fLeft = value; } }
		public float Right { get => m_fRight; set { IsDirty |= m_fRight != value; m_fRight = value; } }
		public bool IsDirty { get; set; }

		public Margins Clone () => new Margins { m_fTop = m_fTop, m_fBottom = m_fBottom, m_fLeft = m_fLeft, m_fRight = m_fRight, IsDirty = IsDirty };
	}

	/// <summary>Which pages of the range a header or footer goes on.</summary>
	public partial class PageRangeData
	{
		public bool PageRangeFilterAll { get; set; }
		public bool PageRangeFilterOdd { get; set; }
		public bool PageRangeFilterEven { get; set; }
		public int PageRangeFilterSize { get; set; }
		public bool AllPagesSelected { get; set; }
		public byte PageRangeType { get; set; }
		public string SelectedPages { get; set; }

		/// <summary>Odd and even count pages from one.</summary>
		public bool Includes (int pPageIndex)
		{
			if (PageRangeFilterOdd)
				return pPageIndex % 2 == 0;
			if (PageRangeFilterEven)
				return pPageIndex % 2 == 1;
			return true;
		}
	}

	/// <summary>The date format and page numbering the templates are filled with.</summary>
	public partial class HeaderFooterDefaults
	{
		public HeaderFooterDefaults (string pDateFormat, string pPageNumFormat, int pStartPageNumber)
		{
			DateFormat = pDateFormat; PageNumFormat = pPageNumFormat; StartPageNumber = pStartPageNumber;
		}

		public string DateFormat { get; }
		public string PageNumFormat { get; }
		public int StartPageNumber { get; }
	}

	/// <summary>One header or footer slot: its template and where it is justified.</summary>
	public partial class PageHeaderFooter
	{
		public enum PageHeaderFooterJustificationEnum { LeftJustified, Centered, RightJustified }

		public PageHeaderFooter (Document pDocument, string pTemplate, PageHeaderFooterJustificationEnum pJustification)
		{
			Document = pDocument; Template = pTemplate; Justification = pJustification;
		}

		public Document Document { get; }
		public string Template { get; set; }
		public PageHeaderFooterJustificationEnum Justification { get; }

		/// <summary>The fields a template holds as the insert dialogs write them: a Bates number ("Bates Number#digits#start#prefix#suffix"),
		/// a date format of the date dialog's list, a page number format ("1", "1 of n", "1/n", "Page 1", "Page 1 of n",
		/// with "#start" when numbering does not start at 1).</summary>
		static readonly Regex s_oFields = new Regex (@"Bates Number#(?<digits>\d+)#(?<start>-?\d+)#(?<prefix>[^#]*)#(?<suffix>[^#\s]*)"
			+ "|(?<![\\w/])(?:(?<date>" + string.Join ("|", new [] { "M/d", "M/d/yy", "MM/dd/yy", "MM/dd/yyyy", "d/M/yy", "d/M/yyyy", "dd/MM/yy",
				"dd/MM/yyyy", "MM/yy", "MM/yyyy", "ddd MMM d, yyyy", "dddd MMMM d, yyyy", "MM/dd/yyyy h:mm tt", "dd/MM/yyyy HH:mm", "yyyy/MMM/dd",
				"dd, yyyy/MMM/dd HH:mm" }.OrderByDescending (f => f.Length).Select (Regex.Escape))
			+ ")|(?<page>Page 1 of n|Page 1|1 of n|1/n|1)(?:#(?<first>\\d+))?)(?![\\w/])");

		/// <summary>Page number and Bates fields change from page to page.</summary>
		public bool IsTemplateDynamic => s_oFields.Matches (Template ?? string.Empty).Cast<Match> ().Any (m => !m.Groups ["date"].Success);

		/// <summary>The text shown on the page: the template with its fields filled in (the page's number counted from the
		/// field's start, the page count, today's date, the Bates number of the pPageProcessCount'th page processed).</summary>
		public string LoadContentString (Document pDocument, Page pPage, int pPageNumber, int pPageTotal, int pPageProcessCount)
			=> s_oFields.Replace (Template ?? string.Empty, m => {
				if (m.Groups ["date"].Success)
					return DateTime.Now.ToString (m.Value, CultureInfo.CurrentCulture);
				if (!m.Groups ["page"].Success)
					return m.Groups ["prefix"].Value + (long.Parse (m.Groups ["start"].Value) + pPageProcessCount).ToString ("D" + m.Groups ["digits"].Value) + m.Groups ["suffix"].Value;
				int first = m.Groups ["first"].Success ? int.Parse (m.Groups ["first"].Value) : 1;
				string n = (pPageNumber + first - 1).ToString (), total = (pPageTotal + first - 1).ToString ();
				return m.Groups ["page"].Value.Replace ("1", n).Replace ("n", total);
			});

		/// <summary>Draws the slot's text on a preview of the page; the stand-in draws nothing.</summary>
		public void PreviewDraw (Mirilix.PDF.PDFGraphics.Rendering.APDFGraphics pGraphics, Page pPage, float pScale, Margins pMargins, AFontItem pFont, float pFontSize, BBColor pFontColor, bool pUnderline) { }

		/// <summary>The record of the headers and footers applied to the page, or null when it has none.</summary>
		public static string GetHeaderFooterXML (Page pPage, Document pDocument) => pPage?.HeaderFooterXML;

		/// <summary>Editing needs a document with at least one page that carries headers or footers.</summary>
		public static bool CanEnableEditHeadersAndFooters (Document pDocument)
			=> pDocument != null && pDocument.Pages.Any (p => p.HeaderFooterXML != null);
	}

	/// <summary>Reads back a page's header and footer record (as Pages.AddHeaderFooters writes it).</summary>
	public partial class HeaderFooterXml
	{
		readonly XElement m_oRoot;

		/// <summary>The document fields a template may name.</summary>
		public static List<string> FileDataKeys { get; set; } = new List<string> ();

		public HeaderFooterXml (string pXml) { m_oRoot = XElement.Parse (pXml); }

		string Get (string pName) => (string) m_oRoot.Element (pName) ?? string.Empty;
		float GetFloat (string pName) => float.TryParse (Get (pName), NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0f;

		public void GetFontInfo (ref string pFont, ref float pSize, ref bool pUnderline)
		{
			pFont = Get ("Font");
			pSize = GetFloat ("FontSize");
			pUnderline = Get ("Underline") == "true";
		}

		public BBColor GetFontColor () => int.TryParse (Get ("FontColor"), out var argb) ? BBColor.FromArgb (argb) : BBColor.Black;

		public void GetMargins (out double pLeft, out double pTop, out double pRight, out double pBottom)
		{
			pLeft = GetFloat ("Left"); pTop = GetFloat ("Top"); pRight = GetFloat ("Right"); pBottom = GetFloat ("Bottom");
		}

		public void GetPageRangeInfo (out bool pEvenEnabled, out bool pOddEnabled, out int pFilterSize, out int pFilterType, out string pSelectedPagesText)
		{
			pEvenEnabled = Get ("Even") == "true";
			pOddEnabled = Get ("Odd") == "true";
			pFilterSize = (int) GetFloat ("FilterSize");
			pFilterType = (int) GetFloat ("RangeType");
			pSelectedPagesText = Get ("SelectedPages");
		}

		/// <summary>The three header templates, then the three footer templates.</summary>
		public List<string> GetHeaderFooterTemplates () => m_oRoot.Elements ("Template").Select (e => e.Value).ToList ();
	}
}

namespace Mirilix.PDF
{
	using Mirilix.PDF.HeaderFooter;

	public partial class Page
	{
		/// <summary>The record of the headers and footers applied to this page.</summary>
		public string HeaderFooterXML { get; internal set; }
	}

	public partial class Pages
	{
		/// <summary>Applies the headers and footers to the listed pages that the range takes, counting each on the progress
		/// handler (from pPreviousCount); stops when the cancel check says so. Each page keeps a record of what it got.</summary>
		public void AddHeaderFooters (PageHeaderFooter[] pHeaders, PageHeaderFooter[] pFooters, HeaderFooterDefaults pDefaults, PageRangeData pRange,
			Margins pMargins, AFontItem pFont, float pFontSize, BBColor pFontColor, bool pUnderline, bool pFitContentInMargins, int pPreviousCount,
			List<int> pPageList, HandlerRetBool pCancelCheck, HandlerInt pProgress)
		{
			int count = pPreviousCount;
			foreach (int index in pPageList ?? new List<int> ()) {
				if (pCancelCheck != null && pCancelCheck ())
					return;
				if (index < 0 || index >= Count || (pRange != null && !pRange.Includes (index)))
					continue;
				var slots = (pHeaders ?? new PageHeaderFooter [0]).Concat (pFooters ?? new PageHeaderFooter [0]);
				var record = new XElement ("HeaderFooter",
					new XElement ("Font", pFont?.Name ?? string.Empty),
					new XElement ("FontSize", pFontSize.ToString (CultureInfo.InvariantCulture)),
					new XElement ("FontColor", pFontColor.ToArgb ()),
					new XElement ("Underline", pUnderline ? "true" : "false"),
					new XElement ("Left", (pMargins?.Left ?? 0).ToString (CultureInfo.InvariantCulture)),
					new XElement ("Top", (pMargins?.Top ?? 0).ToString (CultureInfo.InvariantCulture)),
					new XElement ("Right", (pMargins?.Right ?? 0).ToString (CultureInfo.InvariantCulture)),
					new XElement ("Bottom", (pMargins?.Bottom ?? 0).ToString (CultureInfo.InvariantCulture)),
					new XElement ("Even", pRange?.PageRangeFilterEven == true ? "true" : "false"),
					new XElement ("Odd", pRange?.PageRangeFilterOdd == true ? "true" : "false"),
					new XElement ("FilterSize", pRange?.PageRangeFilterSize ?? 0),
					new XElement ("RangeType", pRange?.PageRangeType ?? 0),
					new XElement ("SelectedPages", pRange?.SelectedPages ?? string.Empty),
					slots.Select (s => new XElement ("Template", s?.Template ?? string.Empty)),
					slots.Select (s => new XElement ("Text", s?.LoadContentString (m_oDocument, this [index], index + 1, Count, count) ?? string.Empty)));
				this [index].HeaderFooterXML = record.ToString ();
				pProgress?.Invoke (++count);
			}
		}
	}
}
