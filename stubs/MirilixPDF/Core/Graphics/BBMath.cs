// Stand-in for the PDF engine: BBMath, float comparisons and angle helpers.
using System;

namespace Mirilix.Core.Graphics
{
	public static partial class BBMath
	{
		public const float EPSILON = 0.0001f;

		public static bool IsZero (float v) => Math.Abs (v) < EPSILON;
		public static bool IsZero (double v) => Math.Abs (v) < EPSILON;
		public static bool Equals (float a, float b) => Math.Abs (a - b) < EPSILON;
		public static bool Equals (double a, double b) => Math.Abs (a - b) < EPSILON;
		public static bool Equals (float a, float b, float pTolerance) => Math.Abs (a - b) <= pTolerance;
		public static bool Equals (BBPointF a, BBPointF b) => Equals (a.X, b.X) && Equals (a.Y, b.Y);
		public static float DegreesToRadians (float d) => (float)(d * Math.PI / 180.0);
		public static double DegreesToRadians (double d) => d * Math.PI / 180.0;
	}
}
