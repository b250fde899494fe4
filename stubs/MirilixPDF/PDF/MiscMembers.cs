// Stand-in for the PDF engine: more of geometry, graphics, security, sequences, outlines, forms and fonts, as callers use them.
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts.Cache.FontItem;
using Mirilix.PDF.JavaScript;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Core.Graphics
{
	public partial struct BBPointF
	{
		public bool ComparePoints (BBPointF pOther) => BBMath.Equals (X, pOther.X) && BBMath.Equals (Y, pOther.Y);

		/// <summary>True when this point lies left of the directed line from pStart to pEnd (a positive cross product).</summary>
		public bool OverTheLine (BBPointF pEnd, BBPointF pPoint)
			=> (pEnd.X - X) * (pPoint.Y - Y) - (pEnd.Y - Y) * (pPoint.X - X) > 0;
	}

	public partial struct BBRectangleF
	{
		public BBPointF FindCenter () => CenterPoint;
		/// <summary>The four corners, clockwise from the top left.</summary>
		public BBPointF[] RectangleFToPointFArray () => new [] { TopLeft, TopRight, BottomRight, BottomLeft };
	}

	public partial class BBMatrix
	{
		public void MultiplyPrepend (BBMatrix pMatrix) => Multiply (pMatrix, BBMatrixOrder.Prepend);
	}
}

namespace Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes
{
	public partial interface IPDFPen : IDisposable { }
}

namespace Mirilix.PDF.PDFGraphics.Rendering
{
	public enum PDFDashStyle { Solid, Dash, Dot, DashDot, Custom }
	public enum PDFInterpolationMode { Default, NearestNeighbor, Bilinear, HighQualityBicubic }

	public partial interface IPDFBrush : IDisposable { }

	public partial class PDFPen
	{
		public PDFDashStyle DashStyle { get; set; }
		public void Dispose () { }
	}

	public partial class PDFBrush
	{
		public void Dispose () { }
	}

	public partial class APDFGraphics
	{
		/// <summary>The size of the graphics' bitmap, when it has one.</summary>
		public BBRectangleF BackgroundRectangle { get; set; }
		public PDFInterpolationMode InterpolationMode { get; set; }

		/// <summary>The line-end shape at pEnd of the segment from pStart, pSize pen widths big: its outline as a path.</summary>
		public IPDFGraphicsPath CreateGraphicsPathEndPoint (BBPointF pStart, BBPointF pEnd, Annotation.LineEndEnum pLineEnd, float pSize)
		{
			var path = new Mirilix.Apple.PDF.PDFGraphicsPathCG ();
			if (pLineEnd == Annotation.LineEndEnum.None || pLineEnd == Annotation.LineEndEnum.Butt)
				return path;
			var len = BBPointF.Distance (pStart, pEnd);
			if (len == 0)
				return path;
			float ux = (pEnd.X - pStart.X) / len, uy = (pEnd.Y - pStart.Y) / len, s = pSize * StrokeWidth;
			var back = new BBPointF (pEnd.X - ux * s * 2, pEnd.Y - uy * s * 2);
			path.AddLine (new BBPointF (back.X - uy * s, back.Y + ux * s), pEnd);
			path.AddLine (pEnd, new BBPointF (back.X + uy * s, back.Y - ux * s));
			return path;
		}

		// Drawing draws nothing.
		public void DrawString (string pText, IBBFont pFont, IPDFBrush pBrush, float x, float y) { }
		public void DrawRenderSurfaceUnscaled (IRenderSurface pSurface, BBPoint pPoint) { }
		public void ClearRectangle (BBColor pColor, BBRectangleF pRect) { }
	}
}

namespace Mirilix.PDF.PDFGraphics
{
	public partial class DrawParams
	{
		public bool HideHeaderFooter { get; set; }
	}
}

namespace Mirilix.PDF.Security
{
	public partial class DocSecurityFlags
	{
		/// <summary>No restriction set: everything allowed.</summary>
		public static DocSecurityFlags SECURITY_FLAGS_NONE => new DocSecurityFlags ();
		public Document Document { get; set; }
		public bool CanSaveRemote { get; set; } = true;
		public bool FlagModifyDoc => CanEdit;
	}
}

namespace Mirilix.PDF.Sequences
{
	public partial class BSISequenceItem
	{
		public enum ResetModeEnum { None, Page, Document }

		public string InstanceID { get; set; } = Guid.NewGuid ().ToString ("N");
		public string SequenceID { get; set; }
		public ResetModeEnum ResetMode { get; set; }
		public bool Renumber { get; set; }
		/// <summary>How many values the sequence has given.</summary>
		public int NextIndex => Increment == 0 ? 0 : (Current - Start) / Increment;

		/// <summary>The value at that index with the prefix and suffix.</summary>
		public string Format (int pIndex) => Prefix + pIndex + Suffix;
		/// <summary>The value the sequence gives next, without giving it.</summary>
		public string FormatNext () => Prefix + Current + Suffix;

		/// <summary>The value at that index of a sequence that starts and steps as given (index 0 is the start), in decimal, with the prefix and suffix.</summary>
		public static string Format (Document pDocument, int pIndex, SequenceBuilder.SequenceStyle pStyle, string pPrefix, string pSuffix, int pStart, int pIncrement)
			=> pPrefix + (pStart + pIndex * pIncrement) + pSuffix;
	}
}

namespace Mirilix.PDF.Annotations
{
	public partial class PolyPointItem
	{
		/// <summary>Whether the curve passes through the point smoothly: both handles on one line through it.</summary>
		public bool IsSmooth => HasControlPointNext && HasControlPointPrev
			&& BBMath.Equals ((ControlPointNext.X - Point.X) * (ControlPointPrev.Y - Point.Y) - (ControlPointNext.Y - Point.Y) * (ControlPointPrev.X - Point.X), 0f);

		/// <summary>Maps the point and its handles through the function.</summary>
		public void ProcessPoints (Func<BBPointF, BBPointF> pFunction)
		{
			if (HasControlPointNext) ControlPointNext = pFunction (ControlPointNext);
			if (HasControlPointPrev) ControlPointPrev = pFunction (ControlPointPrev);
			Point = pFunction (Point);
		}

		/// <summary>The same with the program's point delegate (GraphicUtil.PointFHandler: a point in, a point out).</summary>
		public void ProcessPoints (Delegate pFunction) => ProcessPoints (p => (BBPointF)pFunction.DynamicInvoke (p));
	}

	public partial class ControlPoint
	{
		/// <summary>The control point a handle belongs to.</summary>
		public ControlPoint Reference { get; set; }
	}
}

namespace Mirilix.PDF.Outlines
{
	using Mirilix.PDF.Actions;

	public partial class Outline
	{
		public OutlineItemFlagEnu Flags { get; set; }
		public BBColor? Color { get; set; }
		public OutlineItem First => Children.FirstOrDefault ();
		public Destination Destination => (Action as ActionGoTo)?.Destination;

		public OutlineItem AddChild (string pLabel, AAction pAction) => AddBookmarkItem (pLabel, pAction);
	}

	public partial class OutlineItem
	{
		/// <summary>A number of its own, as the item's object number is in a file: it tells the items apart.</summary>
		public int Index { get; } = System.Threading.Interlocked.Increment (ref s_iLastIndex);
		static int s_iLastIndex;

		public OutlineItem Next => Parent == null ? null : Parent.Children.ElementAtOrDefault (Parent.Children.IndexOf (this) + 1);

		public OutlineItem AddSibling (string pLabel, AAction pAction)
		{
			if (Parent == null)
				return AddBookmarkItem (pLabel, pAction);
			var item = new OutlineItem (pLabel, pAction) { Parent = Parent };
			Parent.Children.Insert (Parent.Children.IndexOf (this) + 1, item);
			return item;
		}
	}
}

namespace Mirilix.PDF.Forms
{
	public partial class AcroFormField
	{
		public bool AllowEditing => !ReadOnly;
		public bool CanFill => !ReadOnly;
		public FormatCategory GetFormatCategory () => Format;

		/// <summary>Keeps the value; false when the field is read-only.</summary>
		public bool SetValue (CommitKeyEnu pCommitKey) => !ReadOnly;
	}

	public partial class AcroFormFieldText
	{
		public int MaxLen { get => MaxLength; set => MaxLength = value; }
		public bool DoNotScroll { get; set; }
		public Mirilix.PDF.Fonts.RichText.PDFRichText RichText { get; set; }

		/// <summary>Runs the field's keystroke check on a change. No script runs in the stand-in: the change is
		/// refused only when the field is read-only or the new text passes the field's maximum length.</summary>
		public bool ProcessKeystroke (string pOldText, Mirilix.PDF.Fonts.RichText.IRichTextCopyItem pOldRichText, CommitKeyEnu pCommitKey, bool pShift, bool pCtrl,
			ref string pText, ref string pChange, ref Mirilix.PDF.Fonts.RichText.IRichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd)
		{
			if (ReadOnly)
				return false;
			return MaxLen <= 0 || (pText ?? string.Empty).Length <= MaxLen;
		}
	}

	public partial class AcroFormFieldChoiceListBox
	{
		public List<int> SelectedIndices { get; private set; } = new List<int> ();
		public void SetSelectedIndices (IEnumerable<int> pIndices) => SelectedIndices = pIndices?.Where (i => i >= 0 && i < Options.Count).Distinct ().ToList () ?? new List<int> ();
	}

	public partial class AcroFormFieldChoiceComboBox
	{
		public bool EditFlag => Editable;
		public string CustomText { get; private set; }
		public void SetCustomText (CommitKeyEnu pCommitKey, string pText) => CustomText = Editable ? pText : CustomText;
	}
}

namespace Mirilix.PDF.Remote
{
	public partial class ARemoteDocument
	{
		/// <summary>The open document of the session file, if any.</summary>
		public Document Document { get; set; }
	}

	public partial class StudioRemoteDocument
	{
		public object SessionDocument { get; set; }
	}
}

namespace Mirilix.PDF.Fonts.Type1.Standard14
{
	public static partial class Standard14
	{
		public enum Standard14Enu { Courier, Helvetica, TimesRoman, Symbol, ZapfDingbats }
	}
}

namespace Mirilix.PDF.Dependencies
{
	using Mirilix.PDF.Fonts.Type1.Standard14;

	public partial class ADrawImage
	{
		public BBSize Size => new BBSize (Width, Height);
	}

	public partial interface IInvoker
	{
		bool InvokeRequired { get; }
	}

	partial class DirectInvoker
	{
		public bool InvokeRequired => false;
	}

	public partial class FontCache
	{
		public StandardFontItem FindStandard (Standard14.Standard14Enu pFont)
		{
			var name = pFont == Standard14.Standard14Enu.TimesRoman ? "Times" : pFont.ToString ();
			return Standard14Fonts.TryGetValue (name, out var f) ? f : null;
		}

		/// <summary>A font that shows the character when the one found cannot: the stand-in has no glyph tables, so none.</summary>
		public bool TryFindBetterFont (AFontItem pFound, char pChar, out AFontItem pBetter)
		{
			pBetter = null;
			return false;
		}
	}
}

namespace Mirilix.PDF.Adapter
{
	public abstract partial class APlatformAdapter
	{
		// Icons the Mac adapter does not name: none.
		public virtual string PdfIcon => string.Empty;
		public virtual string StatusIcon => string.Empty;
		public virtual string NotificationIcon => string.Empty;
		public virtual string StudioAttendeeIcon => string.Empty;
		public virtual string LoadMoreChatsIcon => string.Empty;
	}
}
