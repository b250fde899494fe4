using System;

namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// A sheet size represents the "width" of the entire sheet.  The Width is a number on the horizontal axis of the "world" coordinates 
    /// of this sheet, and height is a number on the vertical axis of the world coordinate.
    /// </summary>
    public class SheetSize
    {
        /// <summary>
        /// Both fields are written only through the property setters, so they are never negative.
        /// </summary>
        private float _width;
        private float _height;

        /// <summary>
        /// Initializes a new instance of the <see cref="SheetSize"/> class.
        /// This constructor creates a sheet with a 0 x 0 size.
        /// This constructor is used by clients when serializing off the wire.
        /// </summary>
        public SheetSize() : this(0f, 0f)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SheetSize"/> class that is the copy of the source.
        /// </summary>
        /// <param name="src">SheetSize object to copy.</param>
        public SheetSize(SheetSize src) : this(src.Width, src.Height)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SheetSize"/> class by setting its
        /// width and height to the values passed into the constructor.
        /// This constructor is used by clients when serializing off the wire.
        /// </summary>
        /// <param name="width">Width of sheet.</param>
        /// <param name="height">Height of sheet.</param>
        public SheetSize(float width = 0f, float height = 0f)
        {
            // Goes through the setters, so a negative argument throws here too.
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Gets or sets the width of the SheetSize.
        /// </summary>
        /// <value>The width of the SheetSize.  This is the same as the Width axis in a world coordinate of the page</value>
        public float Width
        {
            set
            {
                // Rejects only negatives; zero is allowed and is the default size. NaN passes this
                // check, because any comparison with NaN is false.
                if (value < 0f)
                {
                    throw new ArgumentOutOfRangeException("SheetSize.Width");
                }

                this._width = value;
            }

            get => this._width;
        }

        /// <summary>
        /// Gets or sets the height of the SheetSize.
        /// </summary>
        /// <value>The height of the SheetSize.  This is the same as the Height axis in a world coordinate of the page</value>
        public float Height
        {
            set
            {
                if (value < 0f)
                {
                    throw new ArgumentOutOfRangeException("SheetSize.Height");
                }

                this._height = value;
            }

            get => this._height;
        }

        /// <summary>
        /// Clients override the Equals method to provide “value semantics” to data types.
        /// For example, because the Rectangle type overrides the Equals method, you can say that the two rectangles are equal if their TopLeft and BottomRight properties are both equal, instead of just when they are referring to the same instance of the type.
        /// </summary>
        /// <param name="obj">The reference object with which to compare.</param>
        /// <returns>true if the specified object is equal to the value of the current object; otherwise, false.</returns>
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var ss = obj as SheetSize;
            if (ss == null)
            {
                return false;
            }

            // Equal within a tolerance of 0.000001 in each dimension, so the comparison does not
            // hang on float rounding.
            return (Math.Abs(Width - ss.Width) < 0.000001 && Math.Abs(Height - ss.Height) < 0.000001);
        }

        /// <summary>
        /// Generates a hash code for the current item
        /// </summary>
        /// <returns>A hash code for the current item.</returns>
        public override int GetHashCode()
        {
            // The cast to long happens before the multiply, so the fraction is dropped: 2.7 and
            // 2.2 both give 200000. Sizes that are equal within the tolerance but lie on each side
            // of a whole number, such as 2.9999999 and 3.0, get different hashes.
            var nWidth = (long)Width * 100000;
            var nHeight = (long)Height * 100000;

            // Masks to the low 32 bits before hashing each part, then adds the two hashes; a width
            // and height that are swapped give the same hash.
            return (nWidth & 0xFFFFFFFF).GetHashCode() + (nHeight & 0xFFFFFFFF).GetHashCode();
        }
    }
}
