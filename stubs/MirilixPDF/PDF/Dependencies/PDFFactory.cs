// Stand-in for the PDF engine: PDFFactory, which holds the platform's factory (Worker) that the engine calls back.
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.PDF.Fonts.Cache.FontItem;

namespace Mirilix.PDF.Dependencies
{
	public static partial class PDFFactory
	{
		/// <summary>The factory the platform installed with Create.</summary>
		public static AFactoryComponents Worker { get; private set; }

		public static void Create (AFactoryComponents pFactory)
		{
			Worker = pFactory ?? throw new ArgumentNullException (nameof (pFactory));
		}
	}

	/// <summary>What the engine asks of the platform. The platform's subclass answers the licence checks; nothing here passes them.</summary>
	public abstract partial class AFactoryComponents
	{
		readonly Events m_oEvents = new Events ();
		// one font cache for the process, whichever factory asks (the font lists keep the items of the first one asked)
		static readonly Lazy<FontCache> m_oFontCache = new Lazy<FontCache> (() => new FontCache ());
		IPDFGraphicsFactory m_oActiveGraphicsFactory;

		public abstract bool RegistrationCheck ();
		public abstract bool RegistrationShow ();

		public virtual bool ShouldBlend => false;

		public virtual Mirilix.PDF.IEvents GetEvents () => m_oEvents;
		public virtual FontCache GetFontCache () => m_oFontCache.Value;
		public virtual IInvoker GetInvoker () => DirectInvoker.Instance;

		/// <summary>A graphics factory for this platform; the first one made becomes the active one.</summary>
		public virtual IPDFGraphicsFactory CreatePDFGraphicsFactory ()
		{
			return m_oActiveGraphicsFactory ?? (m_oActiveGraphicsFactory = new PDFGraphicsFactory ());
		}

		public virtual IPDFGraphicsFactory GetActiveGraphicsFactory () => CreatePDFGraphicsFactory ();

		public virtual void RebuildDocEvent (Document pDocument, string pText) { }

		/// <summary>Resolves and opens the paths of links and launches; none unless the platform gives one.</summary>
		public virtual IPDFPathResolver GetPDFPathResolver () => null;
	}

	/// <summary>Runs an action for the engine; the plain one runs it at once on the calling thread.</summary>
	public partial interface IInvoker
	{
		void Invoke (Action pAction);
		void BeginInvoke (Action pAction);
	}

	partial class DirectInvoker : IInvoker
	{
		public static readonly DirectInvoker Instance = new DirectInvoker ();
		public void Invoke (Action pAction) => pAction?.Invoke ();
		public void BeginInvoke (Action pAction) => pAction?.Invoke ();
	}

	/// <summary>The fonts the engine knows: the 14 standard PDF fonts, and the fonts this machine has (SkiaSharp's font
	/// manager lists them): a family of one face is a system font, a family of several a collection of its faces.</summary>
	public partial class FontCache : Mirilix.PDF.Fonts.IFontCache
	{
		readonly Dictionary<string, StandardFontItem> m_oStandard = new Dictionary<string, StandardFontItem> ();
		readonly Dictionary<string, SystemFontItem> m_oSystem = new Dictionary<string, SystemFontItem> ();
		readonly Dictionary<string, SystemFontItemCollection> m_oCollections = new Dictionary<string, SystemFontItemCollection> ();

		public FontCache ()
		{
			foreach (var family in new [] { "Courier", "Helvetica", "Times" })
				foreach (var (bold, italic) in new [] { (false, false), (true, false), (false, true), (true, true) }) {
					var f = new StandardFontItem (family, bold, italic);
					m_oStandard [f.Name] = f;
				}
			m_oStandard ["Symbol"] = new StandardFontItem ("Symbol");
			m_oStandard ["ZapfDingbats"] = new StandardFontItem ("ZapfDingbats");
			var manager = SkiaSharp.SKFontManager.Default;
			foreach (var family in manager.FontFamilies.Distinct ()) {
				using (var styles = manager.GetFontStyles (family)) {
					var faces = styles.Select (st => new SystemFontItem (family, st.Weight >= (int)SkiaSharp.SKFontStyleWeight.SemiBold, st.Slant != SkiaSharp.SKFontStyleSlant.Upright))
						.GroupBy (f => f.Name).Select (g => g.First ()).ToList ();
					if (faces.Count == 1)
						m_oSystem [faces [0].Name] = faces [0];
					else if (faces.Count > 1) {
						var collection = new SystemFontItemCollection (family);
						collection.m_vItems.AddRange (faces.OrderBy (f => (f.Bold ? 1 : 0) + (f.Italic ? 2 : 0)));
						m_oCollections [family] = collection;
					}
				}
			}
		}

		public AFontItem Helvetica => m_oStandard ["Helvetica"];

		/// <summary>The known font of the family and style; the family's regular face when that style is missing; null for an unknown family.</summary>
		public AFontItem MatchFont (bool pBold, bool pItalic, string pFamily)
		{
			var fonts = m_oStandard.Values.Concat<AFontItem> (m_oSystem.Values).Concat (m_oCollections.Values.SelectMany (c => c.m_vItems))
				.Where (f => string.Equals (f.FamilyName, pFamily, StringComparison.OrdinalIgnoreCase)).ToList ();
			return fonts.FirstOrDefault (f => f.Bold == pBold && f.Italic == pItalic) ?? fonts.FirstOrDefault (f => !f.Bold && !f.Italic);
		}
		public IReadOnlyDictionary<string, StandardFontItem> Standard14Fonts => m_oStandard;
		public IReadOnlyDictionary<string, SystemFontItem> SystemFonts => m_oSystem;
		public IReadOnlyDictionary<string, SystemFontItemCollection> SystemFontCollections => m_oCollections;
	}
}

namespace Mirilix.PDF.Fonts
{
	/// <summary>Finds the engine's fonts by family and style.</summary>
	public interface IFontCache
	{
		AFontItem Helvetica { get; }
		AFontItem MatchFont (bool pBold, bool pItalic, string pFamily);
		StandardFontItem FindStandard (Mirilix.PDF.Fonts.Type1.Standard14.Standard14.Standard14Enu pFont);
	}
}
