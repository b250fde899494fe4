using System;

namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// Serves only as a container for the nested Size type.
    /// </summary>
    public class GeometryShape
    {
        /// <summary>
        /// Class that represents the size of an object in the cartesian plane.
        /// </summary>
        /// <remarks>
        /// Size is based on the Size class defined in the Mirilix.Core namespace.
        /// </remarks>
        public class Size
        {
            /// <summary>
            /// Both fields are written only through the setters, so they are never negative.
            /// </summary>
            private int _width;
            private int _height;

            /// <summary>
            /// Initializes a new instance of the <see cref="Size"/> class when 
            /// deserializing a Size object from a JSON string.
            /// </summary>
            public Size() : this(0, 0)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Size"/> class by 
            /// setting its width and height to the values passed into the constructor.
            /// </summary>
            /// <param name="width">Width of the size.</param>
            /// <param name="height">Height of the size.</param>
            public Size(int width = 0, int height = 0)
            {
                // Uses the setters, so a negative width or height throws at construction and also
                // while deserializing.
                Width = width;
                Height = height;
            }

            /// <summary> 
            /// Gets or sets the horizontal width result of the Size.
            /// </summary>
            public int Width
            {
                set
                {
                    // Zero is allowed, so a default Size is 0 x 0.
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("Size.Width");
                    }

                    _width = value;
                }
                get => _width;
            }

            /// <summary> 
            /// Gets or sets the vertical height result of the Size.
            /// </summary>
            public int Height
            {
                // Same rule as Width: a negative value is rejected and the old value stays in
                // place.
                set
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("Size.Height");
                    }

                    _height = value;
                }
                get => _height;
            }
        }
    }
}
