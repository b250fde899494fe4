using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix.PDF;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Fonts.TextData;
using Mirilix.Framework.Views;

namespace PlatformCommon.Support
{
	/// <summary>
	/// Handles the getting and pushing of hot words, for Redlining
	/// </summary>
	public class TextManager
	{
		/// <summary>
		/// Null means no override is set, and HotWord then falls back to the first selected word on
		/// the active page; PushHotWord and PopHotWord are the only writers besides the
		/// constructor.
		/// </summary>
		private string m_sHotWordOverride;

		public TextManager()
		{
			m_sHotWordOverride = null;
		}

		/// <summary>
		/// Gets a word, that is supposed to be found (searched for and highlighted) in the active document
		/// </summary>
		public string HotWord
		{
			get
			{
				//first check if we have set an override
				if (m_sHotWordOverride != null)
				{
					return m_sHotWordOverride;
				}
				else
				{
					//if we haven't set an override, then get the selected word and return it
					var context = AApplicationBase.Core.ActiveDocumentContext;
					if (context != null)
					{
						Mirilix.PDF.Page page = context.ActivePage;
						// Text data is only read once the page has been drawn and its text is
						// loaded, so an unrendered page yields no hot word rather than a partial
						// one.
						if (page != null && page.Drawn && page.IsTextLoaded)
						{
							PDFTextData data = page.TextData;
							if (data != null)
							{
								//first find out if text has been selected
								for (PDFTextChar pChar = data.First; pChar != null; pChar = pChar.Next)
								{
									if (pChar.Selected)
									{
										//then get the word from the selected characters, and turn it into a string
										List<PDFTextChar> list = data.GetWord(pChar);
										if (list != null)
										{
											StringBuilder s = new StringBuilder();
											foreach (PDFTextChar t in list)
											{
												s.Append(t.Unicode);
											}
											return FilterHotword(s.ToString());
										}
										//break either way
										break;
									}
								}
							}
						}
					}
					return null;
				}
			}
		}

		// Looks for hot word at the specified point.
		// Pushes that hot word into the interaction if found.
		public string PushHotWord(BBPoint pPoint)
		{
			// The override is cleared before the lookup, so a point with no word under it leaves
			// HotWord falling back to the selection instead of a stale word.
			m_sHotWordOverride = null;
			// The point is rounded through BBPointF to whole screen units before the character
			// search.
			List<PDFTextChar> list = GetWordFromPoint(BBPoint.Round((BBPointF)pPoint));
			if (list != null)
			{
				StringBuilder s = new StringBuilder();
				foreach (PDFTextChar t in list)
				{
					s.Append(t.Unicode);
				}
				m_sHotWordOverride = FilterHotword(s.ToString());
			}
			return m_sHotWordOverride;
		}

		/// <summary>
		/// Pops a hotword
		/// </summary>
		public void PopHotWord()
		{
			m_sHotWordOverride = null;
		}

		/// <summary>
		/// Searches for a URL based on a given point, and returns false if either, the preference has been turned off, or an URL wasn't found
		/// </summary>
		/// <param name="pPoint">The place that is supposedly clicked</param>
		/// <param name="pURL">The outcome URL, if found</param>
		/// <returns>True if a URL was found</returns>
		public bool TryGetURL(BBPointF pPoint, out string pURL)
		{
			pURL = null;

			//make sure that the preference has not been turned off
			if (!Mirilix.PDF.APreferences.Keg.FindHyperlinksInPDF)
			{
				return false;
			}

			//fetch the text data first
			IDocumentContext context = AApplicationBase.Core.ActiveDocumentContext;
			var canvas = context != null ? context.DocumentCanvas : null;

			PDFTextData data = null;
			if (context != null)
			{
				Mirilix.PDF.Page page = context.ActivePage;
				if (page != null)
				{
					// Unlike HotWord, either condition is enough here, so links can be found on a
					// page whose text is loaded but not yet drawn.
					if (page.IsTextLoaded || page.Drawn)
					{
						data = page.TextData;
					}
				}
			}

			//if text data was fetched, try to find the link
			if (data != null)
			{
				//location must be converted into PDF-space first
				return data.TryFindHyperlink(canvas.ScreenToPDF(pPoint), out pURL);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a list of PDF-chacters in the vicinity of a given mouse-location
		/// </summary>
		/// <param name="pLocation">The location of the mouse</param>
		/// <returns>The characters of the word found at the location, or null</returns>
		public List<PDFTextChar> GetWordFromPoint(BBPoint pLocation)
		{
			PDFTextData data = null;
			IDocumentContext context = AApplicationBase.Core.ActiveDocumentContext;
			if (context != null)
			{
				Mirilix.PDF.Page page = context.ActivePage;
				if (page != null)
				{
					data = page.TextData;
				}
			}

			if (data != null)
			{
				bool isPhantom;
				PDFTextChar pChar = GetCharFromPoint(pLocation, true, out isPhantom);

				if (pChar != null)
				{
					return data.GetWord(pChar);
				}
			}
			return null;
		}

		//        Finds the characters under a given mouse location. Also retreives phantoms at a given tolerance around those characters.
		public PDFTextChar GetCharFromPoint(BBPoint pPoint, bool pUseScreenSpace, out bool pPhantom)
		{
			pPhantom = false;
			IDocumentContext context = AApplicationBase.Core.ActiveDocumentContext;
			if (context != null)
			{
				// Convert to PDF space for possibly expensive computations
				// offset the y-value to try to find the actual character
				var canvas = context.DocumentCanvas;
				BBPointF numPdfPoint;
				if (pUseScreenSpace)
				{
					// Screen points are shifted 8 units down in Y before conversion; vertical
					// writing commands below shift 8 units in X instead.
					numPdfPoint = canvas.ScreenToPDF(new BBPointF(pPoint.X, pPoint.Y + 8));
				}
				else
				{
					numPdfPoint = (BBPointF)pPoint;
				}
				// ActivePage is not null-checked here, unlike the other lookups in this class.
				PDFTextData data = context.ActivePage.TextData;
				if (data != null)
				{
					// First check for exact character match
					for (Mirilix.PDF.Fonts.TextData.TextCommand.APDFTextCommand command = data.FirstCommand; command != null; command = command.Next)
					{
						bool phantomTemp;
						PDFTextChar pChar = command.FindChar(numPdfPoint, false, out phantomTemp);
						if (pChar != null)
						{
							pPhantom = phantomTemp;
							return pChar;
						}
					}

					// Then check for phantoms with tolerance
					float distance = float.MaxValue;
					Mirilix.PDF.Fonts.TextData.TextCommand.APDFTextCommand oClosestCommand = null;

					// SearchForPhantoms = false means we've already found an actual char but we're still searching in case we find one closer
					// SearchForPhantoms = true means we've found phantoms up to now and can now start searching for actual chars again
					bool searchForPhantoms = false;
					for (Mirilix.PDF.Fonts.TextData.TextCommand.APDFTextCommand command = data.FirstCommand; command != null; command = command.Next)
					{
						bool phantomTemp;
						BBPointF pdfPoint;
						switch (command.WritingMode)
						{
							case Mirilix.PDF.Fonts.WritingModeEnum.Vertical:
								if (pUseScreenSpace)
								{
									pdfPoint = canvas.ScreenToPDF(new BBPointF((pPoint.X + 8), (pPoint.Y)));
								}
								else
								{
									pdfPoint = (BBPointF)pPoint;
								}
								break;
							default:
								pdfPoint = numPdfPoint;
								break;
						}

						var x = command.GetDistanceFromPoint(pdfPoint, out phantomTemp);

						// The first phantom seen always replaces any real candidate found so far,
						// whatever its distance.
						if (phantomTemp && !searchForPhantoms)
						{
							searchForPhantoms = true;
							distance = x;
							oClosestCommand = command;
						}

						else if ((x.CompareTo(distance) < 0) && (searchForPhantoms == phantomTemp))
						{
							searchForPhantoms = phantomTemp;
							distance = x;
							oClosestCommand = command;
						}
						else if (searchForPhantoms && (x < 36) && (distance > 36))
						{
							searchForPhantoms = false;
							distance = x;
							oClosestCommand = command;
						}
					}

					if (oClosestCommand != null)
					{
						BBPointF charPdfPoint;
						switch (oClosestCommand.WritingMode)
						{
							case Mirilix.PDF.Fonts.WritingModeEnum.Vertical:
								if (pUseScreenSpace)
								{
									charPdfPoint = canvas.ScreenToPDF(new BBPointF((pPoint.X + 8), (pPoint.Y)));
								}
								else
								{
									charPdfPoint = (BBPointF)pPoint;
								}
								break;
							default:
								charPdfPoint = numPdfPoint;
								break;
						}

						// FindChar is called with tolerance this time, and pPhantom reports
						// whether the match is a phantom.
						PDFTextChar pNextBestMatch = oClosestCommand.FindChar(charPdfPoint, true, out pPhantom);
						if (pNextBestMatch != null)
						{
							return pNextBestMatch;
						}
					}
				}
			}
			return null;
		}



		/// <summary>
		/// Gets rectangles of the selected text, that can be used to outline a basic sample of where the text is selected
		/// </summary>
		/// <returns>A list of rectangles</returns>
		public List<BBRectangleF> GetSelectedTextRectangles()
		{
			List<BBRectangleF> list = new List<BBRectangleF>();
			IDocumentContext context = AApplicationBase.Core.ActiveDocumentContext;
			if (context == null)
			{
				return list;
			}

			Mirilix.PDF.Page page = context.ActivePage;
			// page is not null-checked; only a missing context returns the empty list.
			PDFTextData data = page.TextData;
			if (data != null)
			{
				List<PDFTextSelectionMetric> pMetrics = data.GetSelectedTextMetrics();
				foreach (PDFTextSelectionMetric metric in pMetrics)
				{
					// Each selection metric contributes the bounds of its path, so a multi-line
					// selection gives one rectangle per metric.
					list.Add(metric.GetPath().GetBounds());
				}
			}
			return list;
		}

		//        Filters a hot-word (typically selected text). This involves remove non-printable characters, such as returns,
		//            and punctuation at the start or end of the string.

		// <param name="pString">The selected string to filter. Should not be null.</param>
		// <returns>The filtered string. May be an empty string if the given string was full of filter-able characters, otherwise not null or empty.</returns>
		public static string FilterHotword(string pString)
		{
			// Filter out non-printable characters
			if (pString != null && pString.Length > 0)
			{
				// Trim runs before the control-character filter, so control characters inside the
				// text are removed but any spaces they exposed at the ends remain.
				pString = pString.Trim();
				StringBuilder s = new StringBuilder();
				foreach (char ch in pString)
				{
					// Drops every character below a space, such as carriage returns, tabs and
					// newlines. Example: "word\r\n" becomes "word".
					if (ch >= ' ')
					{
						s.Append(ch);
					}
				}
				pString = s.ToString();
				// At most one punctuation character is removed from each end. Example: "(word)."
				// becomes "word)".
				if (pString.Length > 0 && char.IsPunctuation(pString[0]))
				{
					pString = pString.Remove(0, 1);
				}
				if (pString.Length > 0 && char.IsPunctuation(pString[pString.Length - 1]))
				{
					pString = pString.Remove(pString.Length - 1, 1);
				}
			}
			return pString;
		}

		/// <summary>
		/// Copies the selected text to the clip board
		/// </summary>
		public void CopyText()
		{
			// SelectedText is null when nothing is selected, and that null is passed straight to
			// the pasteboard.
			AApplicationBase.Core.Pasteboard.SetText(this.SelectedText);
		}

		/// <summary>
		/// Whether text selection exists
		/// </summary>
		/// <returns>Whether text has been selected in the page</returns>
		public bool IsTextSelected()
		{
			var context = AApplicationBase.Core.ActiveDocumentContext;
			if (context != null)
			{
				var page = context.ActivePage;
				if (page != null)
				{
					return page.IsTextSelected;
				}
			}
			return false;
		}

		/// <summary>
		/// The currently selected text
		/// </summary>
		public string SelectedText
		{
			get
			{
				PDFTextData data = null;
				var context = AApplicationBase.Core.ActiveDocumentContext;
				if (context != null)
				{
					Mirilix.PDF.Page page = context.ActivePage;
					if (page != null)
					{
						// unnecessary to get the data if nothing is selected
						if (!page.IsTextSelected)
						{
							return null;
						}
						data = page.TextData;
					}
				}
				if (data != null)
				{
					return data.GetSelectedText();
				}
				return null;
			}
		}
	}
}
