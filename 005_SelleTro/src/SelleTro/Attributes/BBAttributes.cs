/*
 * Declares attributes that attach presentation metadata to classes, methods and properties:
 * labels, numeric stepping ranges, layout orientation and size, tool strip kind and an ignore
 * flag. They only hold values, so they have an effect only where other code reads them through
 * reflection.
 */
using System;

namespace SelleTro.Attributes
{
	public class IgnoreAttribute :Attribute
	{
		public bool IgnoreProperty
		{
			get;
			set;
		}
		
		public IgnoreAttribute ()
		{
			// IgnoreProperty starts false, so a bare [Ignore] leaves the flag off. It must be set
			// explicitly, as in [Ignore(IgnoreProperty = true)].
			IgnoreProperty = false;
		}
	}
	
	
	[AttributeUsage (AttributeTargets.Property)]
	public class IncrementAttribute : Attribute
	{
		public IncrementAttribute ()
		{
		}

		/// <summary>
		/// The constructor sets nothing, so all four floats default to 0 and Wraps to false.
		/// Nothing here checks that MinValue is below MaxValue or that Increment is positive.
		/// </summary>
		public float MaxValue
		{
			get;
			set;
		}
		public float MinValue
		{
			get;
			set;
		}		
		public float Increment
		{
			get;
			set;
		}
		public float InitialValue
		{
			get;
			set;
		}
		
		public bool Wraps
		{
			get;
			set;
		}
	}
	
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property)]
#pragma warning disable 618
	public class LayoutAttribute : Attribute
	{
		public enum LayoutOrientation { Vertical, Horizontal };
		public enum LayoutStyle { Stack, Fill };

		public LayoutAttribute ()
		{
			Orientation = LayoutOrientation.Vertical;
			Style = LayoutStyle.Stack;
			Height = 0.0f;
			Width = 0.0f;
		}
		
		public LayoutOrientation Orientation 
		{
			get;
			set;
		}
		public LayoutStyle Style
		{
			get;
			set;
		}		
		public float Height
		{
			get;
			set;
		}
		public float Width
		{
			get;
			set;
		}

	}
#pragma warning disable 618
	[AttributeUsage (AttributeTargets.Class)]
	public class ToolStripAttribute : Attribute
	{
		public enum ToolStripType {Normal, RadioGroup};
		/// <summary>
		/// StripType defaults to Normal, the enum's first value, because the constructor leaves it
		/// unset.
		/// </summary>
		public ToolStripType StripType 
		{
			get;
			set;
		}
		public ToolStripAttribute()
		{
		}
	}
	
	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Property)]
	public class PropertyLabelAttribute : Attribute
	{
		public PropertyLabelAttribute ()
		{
		}
		
		public PropertyLabelAttribute (string pLabel)
		{
			Label = pLabel;
		}
		
		public string Label
		{
			get;
			set;
		}

		/// <summary>
		/// The label as shown; subclasses that look it up elsewhere override this.
		/// </summary>
		public virtual string GetLocalizedString ()
		{
			// When the parameterless constructor is used and Label is never set, this returns
			// null.
			return Label;
		}
	}

	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Property)]
	public class PropertySubLabelAttribute : Attribute
	{
		public PropertySubLabelAttribute ()
		{
		}
		
		public PropertySubLabelAttribute (string pLabel)
		{
			Label = pLabel;
		}
		
		public string Label
		{
			get;
			set;
		}
	}
}
