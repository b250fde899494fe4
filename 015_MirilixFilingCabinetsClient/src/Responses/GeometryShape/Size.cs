/*
 * Holds a non-negative integer width and height and compares instances by value. Both setters
 * throw ArgumentOutOfRangeException on negatives, and every constructor sets values through them,
 * so no instance can hold a negative side.
 */
using System;

namespace Mirilix.FilingCabinets.Client.Responses.GeometryShape
{
	public class Size 
	{
		public Size() : this(0, 0)
		{
		}

		public Size(Size src) : this(src.Width, src.Height)
		{
		}

		public Size(int width = 0, int height = 0)
		{
			Width = width;
			Height = height;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			Size s = obj as Size;
			if (s == null)
			{
				return false;
			}

			return Width == s.Width && Height == s.Height;
		}

		public override int GetHashCode()
		{
			// The two hashes are summed, so Size(2,3) and Size(3,2) share a hash; Equals still
			// tells them apart.
			return Width.GetHashCode() + Height.GetHashCode();
		}

		private int WidthValue;

		public int Width
		{
			get { return WidthValue; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("Size.Width");
				WidthValue = value;
			}
		}

		private int HeightValue;

		public int Height
		{
			get { return HeightValue; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("Size.Height");
				}

				HeightValue = value;
			}
		}
	}
}
