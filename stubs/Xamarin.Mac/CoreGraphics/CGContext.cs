// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGContext.
using System;

namespace CoreGraphics
{
	/// <summary>A drawing context; it keeps its current transform (CTM) and draws nothing.</summary>
	public class CGContext : IDisposable
	{
		CGAffineTransform m_ctm = CGAffineTransform.MakeIdentity ();

		public CGAffineTransform GetCTM () => m_ctm;

		public void ScaleCTM (nfloat sx, nfloat sy) => ConcatCTM (CGAffineTransform.MakeScale (sx, sy));

		public void TranslateCTM (nfloat tx, nfloat ty) => ConcatCTM (CGAffineTransform.MakeTranslation (tx, ty));

		/// <summary>The new CTM applies the transform first, then the old CTM.</summary>
		public void ConcatCTM (CGAffineTransform t)
		{
			var c = m_ctm;
			m_ctm = new CGAffineTransform (
				t.A * c.A + t.B * c.C, t.A * c.B + t.B * c.D,
				t.C * c.A + t.D * c.C, t.C * c.B + t.D * c.D,
				t.Tx * c.A + t.Ty * c.C + c.Tx, t.Tx * c.B + t.Ty * c.D + c.Ty);
		}

		public void DrawImage (CGRect rect, CGImage image) { }

		public virtual void Dispose () { }
	}
}
