// Stand-in for the PDF engine: a document's state at one moment, which transactions keep so undo and redo can put it back.
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.OptionalContent;
using Mirilix.PDF.Outlines;

namespace Mirilix.PDF
{
	/// <summary>The pages (in order, with size, rotation, label, own content, annotations with their data and the markups flattened
	/// recoverably) and the bookmarks, and the layers (the optional content: its groups with their names, and the default configuration's order).
	/// Restoring keeps the same page, annotation and bookmark objects, so what the program holds stays valid.</summary>
	internal sealed class DocumentState
	{
		sealed class PageState
		{
			public Page Page;
			public BBRectangleF MediaBox, CropBox;
			public int Rotate;
			public string Label;
			public List<(Annotation Annotation, string Data, OCGroup Layer)> Annotations;
			public List<Annotation> Flattened;
			public OwnContent Content;
		}

		sealed class ItemState
		{
			public OutlineItem Item;
			public string Title;
			public AAction Action;
			public List<ItemState> Children;
		}

		sealed class OrderState
		{
			public OCOrder Order;
			public List<OrderState> Children;
		}

		List<PageState> m_oPages;
		List<ItemState> m_oOutline;
		OCProperties m_oLayers;
		List<(OCGroup Group, string Name)> m_oGroups;
		OrderState m_oOrder;

		public static DocumentState Take (Document pDocument)
		{
			return new DocumentState {
				m_oPages = pDocument.Pages.Select (p => new PageState {
					Page = p, MediaBox = p.MediaBox, CropBox = p.CropBox, Rotate = p.Rotate, Label = p.OwnLabel,
					Annotations = p.Annotations.Select (a => (a, a.StepData (), a.OptionalContentGroup)).ToList (), Flattened = p.Flattened,
					Content = p.OwnContent
				}).ToList (),
				m_oOutline = TakeItems (pDocument.DocCatalog.Outline?.Children),
				m_oLayers = pDocument.DocCatalog.OCProperties,
				m_oGroups = pDocument.DocCatalog.OCProperties?.GetOCGroups ().Select (g => (g, g.Name)).ToList (),
				m_oOrder = TakeOrder (pDocument.DocCatalog.OCProperties?.DefaultConfiguration.Order)
			};
		}

		static OrderState TakeOrder (OCOrder pOrder) =>
			pOrder == null ? null : new OrderState { Order = pOrder, Children = pOrder.Children.Select (TakeOrder).ToList () };

		static List<ItemState> TakeItems (List<OutlineItem> pItems) =>
			pItems?.Select (i => new ItemState { Item = i, Title = i.Title, Action = i.Action, Children = TakeItems (i.Children) }).ToList () ?? new List<ItemState> ();

		/// <summary>The pages whose label differs in pOther (null, for all, when there is none): the labels a step between the two changed.</summary>
		public HashSet<Page> Relabelled (DocumentState pOther) => pOther == null ? null
			: m_oPages.Where (s => pOther.m_oPages.FirstOrDefault (o => o.Page == s.Page)?.Label != s.Label).Select (s => s.Page).ToHashSet ();

		/// <summary>Puts the state back; of the labels, only those of pLabelled when given (a label set outside a step is no step's).</summary>
		public void Restore (Document pDocument, HashSet<Page> pLabelled = null)
		{
			pDocument.Pages.Reset (m_oPages.Select (s => s.Page));
			foreach (var s in m_oPages) {
				s.Page.MediaBox = s.MediaBox;
				s.Page.CropBox = s.CropBox;
				if (pLabelled == null || pLabelled.Contains (s.Page))
					s.Page.SetPageLabel (s.Label);
				if (s.Page.Rotate != s.Rotate)
					s.Page.RotateBy (s.Rotate - s.Page.Rotate);
				s.Page.Annotations.Reset (s.Annotations.Select (a => a.Annotation));
				foreach (var (a, data, layer) in s.Annotations) {
					a.RestoreData (data);
					a.OptionalContentGroup = layer;
				}
				s.Page.Flattened = s.Flattened;
				s.Page.OwnContent = s.Content;
			}
			if (m_oOutline.Count > 0 || pDocument.DocCatalog.Outline != null)
				RestoreItems (pDocument.DocCatalog.CreateOutline (), m_oOutline);
			pDocument.DocCatalog.OCProperties = m_oLayers;
			if (m_oLayers == null)
				return;
			m_oLayers.GetOCGroups ().Clear ();
			m_oLayers.GetOCGroups ().AddRange (m_oGroups.Select (g => g.Group));
			foreach (var (group, name) in m_oGroups)
				group.Name = name;
			RestoreOrder (m_oOrder);
		}

		static void RestoreOrder (OrderState pOrder)
		{
			pOrder.Order.Children.Clear ();
			pOrder.Order.Children.AddRange (pOrder.Children.Select (c => c.Order));
			pOrder.Children.ForEach (RestoreOrder);
		}

		static void RestoreItems (Outline pParent, List<ItemState> pItems)
		{
			foreach (var s in pItems) {
				s.Item.Title = s.Title;
				s.Item.Action = s.Action;
				RestoreItems (s.Item, s.Children);
			}
			pParent.SetChildren (pItems.Select (s => s.Item));
		}

		/// <summary>Puts back the state written as a PDF (a recovery journal's item): its pages replace the document's.</summary>
		public static void Restore (Document pDocument, byte[] pBytes)
		{
			var read = new Document (pDocument.Documents, pDocument.FullFileName);
			read.Read (pBytes);
			var state = Take (read);
			state.Restore (pDocument);
		}
	}
}
