// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGAffineTransform.
using System;

namespace CoreGraphics
{
	/// <summary>An affine transform (x' = A*x + C*y + Tx, y' = B*x + D*y + Ty).</summary>
	public struct CGAffineTransform
	{
		public nfloat A, B, C, D, Tx, Ty;

		public CGAffineTransform (nfloat a, nfloat b, nfloat c, nfloat d, nfloat tx, nfloat ty)
		{
			A = a; B = b; C = c; D = d; Tx = tx; Ty = ty;
		}

		public static CGAffineTransform MakeIdentity () => new CGAffineTransform (1, 0, 0, 1, 0, 0);
		public static CGAffineTransform MakeScale (nfloat sx, nfloat sy) => new CGAffineTransform (sx, 0, 0, sy, 0, 0);
		public static CGAffineTransform MakeTranslation (nfloat tx, nfloat ty) => new CGAffineTransform (1, 0, 0, 1, tx, ty);
	}
}
