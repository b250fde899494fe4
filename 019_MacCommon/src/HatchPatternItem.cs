/*
 * Dropdown entry for one hatch pattern, holding its name, description, pattern data, preview image
 * and the colour the preview was drawn in. Equality and hash code use only the name, so an item
 * equals any hatch model with the same name whatever its preview or colour.
 */
using System;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using ValviDor.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Interfaces;

namespace Mac.Common
{
    public class HatchPatternItem : IHatchPatternModel, IEquatable<IHatchPatternModel>
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public IHatchPattern Data { get; set; }
        public IBBImage Preview { get; set; }
        public BBColor Color { get; set; }

        public HatchPatternItem(string pTitle, string pDescription, IBBImage pImage, IHatchPattern pData, BBColor pColor)
        {
            Preview = pImage;
            Name = pTitle;
            Description = pDescription;
            Data = pData;
            Color = pColor;
        }

        public bool Equals(IHatchPatternModel other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Static string.Equals compares ordinally and case-sensitively, and two null names
            // count as equal.
            return string.Equals(Name, other.Name);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IHatchPatternModel);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }
}
