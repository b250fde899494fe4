// Stand-in for the PDF engine: further members callers use (columns, sequences, transactions, text commands, file attachments).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;

namespace Mirilix.PDF
{
	/// <summary>Work the engine runs when a lock is taken.</summary>
	public delegate void Handler ();

	/// <summary>A file embedded in the document.</summary>
	public partial class FileAttachment
	{
		public FileAttachment (string pName, byte[] pData) { Name = pName; Data = pData ?? Array.Empty<byte> (); }
		public string Name { get; }
		public byte[] Data { get; }

		/// <summary>A path in the temp folder under the attachment's own name.</summary>
		public string GetTempFileName () => Path.Combine (Path.GetTempPath (), Path.GetFileName (Name ?? "attachment"));

		/// <summary>Writes the attachment's bytes to the path.</summary>
		public bool ExtractFileTo (string pPath)
		{
			try {
				File.WriteAllBytes (pPath, Data);
				return true;
			} catch (IOException) {
				return false;
			} catch (UnauthorizedAccessException) {
				return false;
			}
		}
	}

	public partial class DocumentTransaction
	{
		public Document Document { get; set; }
		bool? m_bVisible;
		/// <summary>Shown in the undo list: as set, else when it has a text not starting with '*'.</summary>
		public bool Visible {
			get => m_bVisible ?? (!string.IsNullOrEmpty (Text) && !Text.StartsWith ("*", StringComparison.Ordinal));
			set => m_bVisible = value;
		}
		public List<ADocumentTransactionItem> TransactionItems { get; } = new List<ADocumentTransactionItem> ();
		/// <summary>The document's state when the transaction started and when it ended.</summary>
		internal DocumentState Before { get; set; }
		internal DocumentState After { get; set; }
		// the pages whose label the change set, found at the first undo: undo and redo put back only those labels
		HashSet<Page> m_oRelabelled;

		/// <summary>Puts back the state from before the change; what must be rebuilt for it (nothing when there was nothing to undo).
		/// Redo then puts back what the undo took away, as it was (with what a tool set on its new markup after the add was told of).</summary>
		public DocTransRebuildEnum Undo ()
		{
			if (Before != null && Document != null) {
				m_oRelabelled ??= Before.Relabelled (After);
				After = DocumentState.Take (Document);
			}
			return Restore (Before);
		}

		/// <summary>Puts back the state from after the change; a transaction rebuilt from the recovery journal applies its items in order.</summary>
		public DocTransRebuildEnum Redo ()
		{
			if (After != null || Document == null || TransactionItems.Count == 0)
				return Restore (After);
			Before ??= DocumentState.Take (Document);
			foreach (var item in TransactionItems.Where (i => i.Data.Length > 0))
				DocumentState.Restore (Document, item.Data);
			After = DocumentState.Take (Document);
			return Rebuild;
		}

		DocTransRebuildEnum Restore (DocumentState pState)
		{
			if (pState == null || Document == null)
				return DocTransRebuildEnum.NoRebuild;
			pState.Restore (Document, m_oRelabelled);
			return Rebuild;
		}

		public void TransItemRecoverItem (ADocumentTransactionItem pItem) => TransactionItems.Add (pItem);
		public static DocumentTransaction Recover (Document pDocument, DocTransRebuildEnum pRebuild) => new DocumentTransaction (string.Empty, pRebuild) { Document = pDocument };
	}

	public partial class DocumentInfo
	{
		public Dictionary<string, string> GetCustomInfo () => new Dictionary<string, string> (CustomInfo);

		// The built-in entries other than the title, author and subject (keywords, creator…), by name.
		readonly Dictionary<string, string> m_oOtherInfo = new Dictionary<string, string> ();

		/// <summary>A built-in entry by name; null when it is not set.</summary>
		public string GetInfo (string pName)
		{
			switch (pName) {
			case "Title": return Title;
			case "Author": return Author;
			case "Subject": return Subject;
			default: return pName != null && m_oOtherInfo.TryGetValue (pName, out var v) ? v : null;
			}
		}

		public void SetInfo (string pName, string pValue)
		{
			switch (pName) {
			case "Title": Title = pValue; break;
			case "Author": Author = pValue; break;
			case "Subject": Subject = pValue; break;
			default: if (pName != null) m_oOtherInfo [pName] = pValue; break;
			}
		}

		/// <summary>The built-in entries that are set.</summary>
		public Dictionary<string, string> GetBuiltAllInInfo ()
		{
			var d = new Dictionary<string, string> ();
			if (Title != null) d ["Title"] = Title;
			if (Author != null) d ["Author"] = Author;
			if (Subject != null) d ["Subject"] = Subject;
			foreach (var kv in m_oOtherInfo)
				if (kv.Value != null)
					d [kv.Key] = kv.Value;
			return d;
		}

		public void ReloadList () { }
	}
}

namespace Mirilix.PDF.Annotations.Status
{
	public partial class AStateModel
	{
		public string Key => Name;
		public string UIText => Name;
		public string DefaultState => States.FirstOrDefault ();
	}
}

namespace Mirilix.PDF
{
	public partial class Documents
	{
		public partial class PromptPasswordEventArgs
		{
			public bool CancelLoad { get; set; }
		}
	}

	public partial class Document
	{
		/// <summary>Runs the handler with the page lock held; false when the page is not there or the lock was not had in time.</summary>
		public bool TryLockDocumentAndPage (int pPageIndex, int pSeconds, Handler pHandler)
		{
			if (pPageIndex < 0 || pPageIndex >= Pages.Count)
				return false;
			var page = Pages [pPageIndex];
			if (!Pages.PriorityLockEnter (0f, page, false))
				return false;
			try {
				pHandler?.Invoke ();
			} finally {
				Pages.PriorityLockExit (0f);
			}
			return true;
		}
	}
}

namespace Mirilix.PDF.Columns
{
	public partial class BSIColumnItem
	{
		public enum BSIColumnItemType { Text, Number, Date, Choice, Checkmark, Formula }
		public virtual BSIColumnItemType Type => BSIColumnItemType.Text;
		public string DefaultValue { get; set; }
		public bool HasDefaultValue => !string.IsNullOrEmpty (DefaultValue);
	}

	public partial class BSIColumnItemNumeric
	{
		public override BSIColumnItemType Type => BSIColumnItemType.Number;

		/// <summary>The number as shown in the column: with the precision, as a percentage when so formatted.</summary>
		public string EncodeNumberForDisplay (decimal pValue)
			=> Format == BSIColumnItemNumberFormat.Percentage
				? (pValue * 100).ToString ("F" + Precision, CultureInfo.CurrentCulture) + "%"
				: pValue.ToString ("F" + Precision, CultureInfo.CurrentCulture);
	}

	public partial class BSIColumnItemDate
	{
		public override BSIColumnItemType Type => BSIColumnItemType.Date;
		/// <summary>The date as stored in a column: ISO year-month-day.</summary>
		public static string EncodeDate (DateTime pDate) => pDate.ToString ("yyyy-MM-dd", CultureInfo.InvariantCulture);
	}

	public partial class BSIColumns
	{
		public void LoadFromExisting (BSIColumns pOther)
		{
			Clear ();
			if (pOther != null)
				AddRange (pOther);
		}

		public bool CompareData (BSIColumns pOther)
			=> pOther != null && pOther.Count == Count && this.Zip (pOther, (a, b) => a.Name == b.Name && a.Type == b.Type).All (x => x);

		public void SaveToXml (XmlWriter pWriter)
		{
			pWriter.WriteStartElement ("Columns");
			foreach (var c in this) {
				pWriter.WriteStartElement ("Column");
				pWriter.WriteAttributeString ("Name", c.Name ?? string.Empty);
				pWriter.WriteAttributeString ("Type", c.Type.ToString ());
				pWriter.WriteAttributeString ("DisplayOrder", c.DisplayOrder.ToString (CultureInfo.InvariantCulture));
				pWriter.WriteEndElement ();
			}
			pWriter.WriteEndElement ();
		}

		public void LoadFromXml (System.Xml.Linq.XElement pElement)
		{
			var doc = new XmlDocument ();
			if (pElement != null)
				doc.LoadXml (pElement.ToString ());
			LoadFromXml (doc.DocumentElement);
		}

		public void LoadFromXml (XmlNode pNode)
		{
			Clear ();
			foreach (XmlElement e in pNode?.SelectNodes (".//Column")?.OfType<XmlElement> () ?? Enumerable.Empty<XmlElement> ()) {
				BSIColumnItem item = e.GetAttribute ("Type") == "Number" ? new NORLANIAColumnItemNumber () : e.GetAttribute ("Type") == "Date" ? new NORLANIAColumnItemDate () : new BSIColumnItem ();
				item.Name = e.GetAttribute ("Name");
				int.TryParse (e.GetAttribute ("DisplayOrder"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var order);
				item.DisplayOrder = order;
				Add (item);
			}
		}
	}
}

namespace Mirilix.PDF.Sequences
{
	public partial class BSISequences
	{
		public BSISequenceItem FindInstance (string pInstanceID) => this.FirstOrDefault (s => s.InstanceID == pInstanceID);

		/// <summary>The one sequence of that id; false when there is none or more than one.</summary>
		public bool TryFindUniqueInstance (string pSequenceID, out BSISequenceItem pItem)
		{
			var found = this.Where (s => s.SequenceID == pSequenceID).Take (2).ToList ();
			pItem = found.Count == 1 ? found [0] : null;
			return pItem != null;
		}

		public bool ContainsSequences (string pSequenceID) => this.Any (s => s.SequenceID == pSequenceID);
	}
}

namespace Mirilix.PDF.Fonts.TextData.TextCommand
{
	public partial class APDFTextCommand
	{
		public List<PDFTextChar> Chars { get; } = new List<PDFTextChar> ();
		public float Rotation { get; set; }
		public Mirilix.PDF.Fonts.WritingModeEnum WritingMode { get; set; }

		BBRectangleF Bounds => Chars.Count == 0 ? BBRectangleF.Empty : Chars.Select (c => c.Rect).Aggregate (BBRectangleF.Union);

		public bool IsVisible (BBPointF pPoint) => Bounds.Contains (pPoint);

		/// <summary>Distance from the point to the command's box (0 inside), where a point past its end counts only by its distance
		/// above or below its line; pPhantom when the point is past its end beside its line (at its height).</summary>
		public float GetDistanceFromPoint (BBPointF pPoint, out bool pPhantom)
		{
			var b = Bounds;
			pPhantom = pPoint.X > b.Right && pPoint.Y >= b.Top && pPoint.Y <= b.Bottom;
			float dx = Math.Max (0, b.Left - pPoint.X), dy = Math.Max (0, Math.Max (b.Top - pPoint.Y, pPoint.Y - b.Bottom));
			return (float)Math.Sqrt (dx * dx + dy * dy);
		}

		/// <summary>The character whose box holds the point; else, with the point past the line's end (pPhantom: beside it, or anywhere
		/// when the nearest is asked for) or asked for the nearest, the character nearest to it.</summary>
		public PDFTextChar FindChar (BBPointF pPoint, bool pNearest, out bool pPhantom)
		{
			var c = Chars.FirstOrDefault (ch => ch.Rect.Contains (pPoint));
			pPhantom = c == null && Chars.Count > 0 && pPoint.X > Bounds.Right && (pNearest || pPoint.Y >= Bounds.Top && pPoint.Y <= Bounds.Bottom);
			return c ?? (pPhantom || pNearest ? Chars.OrderBy (ch => Math.Abs (ch.Rect.Left + ch.Rect.Width / 2 - pPoint.X) + Math.Abs (ch.Rect.Top + ch.Rect.Height / 2 - pPoint.Y)).FirstOrDefault () : null);
		}
	}
}

namespace Mirilix.PDF.Fonts.TextData
{
	public partial class PDFTextData
	{
		public PDFTextChar Last => Characters.LastOrDefault ();
	}
}

namespace Mirilix.PDF.Fonts.Cache.FontItem
{
	public partial class AFontItem
	{
		/// <summary>No font file is read, so the descent is taken as 0.2 of the size.</summary>
		public float Descent => Size * 0.2f;
	}
}

namespace Mirilix.PDF.Fonts.RichText.Elements
{
	public partial class AElement
	{
		public Mirilix.PDF.Fonts.RichText.PDFRichText.VJustificationEnu VJustification { get; set; }
	}
}

namespace Mirilix.PDF.Annotations
{
	public partial class ControlPointHandleBar
	{
		public enum HandlerBarDirectionEnu { Prev, Next }
		public HandlerBarDirectionEnu Direction => IsNext ? HandlerBarDirectionEnu.Next : HandlerBarDirectionEnu.Prev;
	}

	public partial class AnnotationFileAttachment
	{
		public string Name => FileName;
		public FileAttachment FileAttachment => FileData == null ? null : new FileAttachment (FileName, FileData);
		/// <summary>The annotation itself (callers reach it under this name).</summary>
		public AnnotationFileAttachment AnnotationFileAttactment => this;
	}

	public partial class AnnotationMarkup
	{
		/// <summary>Moves a paired callout's start to the point of this shape nearest its knee.</summary>
		public virtual void UpdateCloud9Start () { }
	}
}
