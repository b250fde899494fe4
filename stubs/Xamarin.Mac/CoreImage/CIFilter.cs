// Stand-in for Apple's CoreImage (Xamarin.Mac): CIFilter and CIColorControls.
using System;
using Foundation;

namespace CoreImage
{
	/// <summary>A filter keeps its name and input values; nothing is rendered, so the output is the input image.</summary>
	public class CIFilter : NSObject
	{
		readonly NSMutableDictionary m_values = new NSMutableDictionary();

		protected CIFilter(string name) { Name = name; }

		public static CIFilter FromName(string filterName) => filterName == "CIColorControls" ? new CIColorControls() : new CIFilter(filterName);

		public string Name { get; }

		public NSObject this[NSString key]
		{
			get { return m_values[key]; }
			set { m_values[key] = value; }
		}

		public override NSObject ValueForKey(NSString key) => m_values[key];

		public override void SetValueForKey(NSObject value, NSString key) => m_values[key] = value;

		/// <summary>
		/// SetDefaults sets nothing here, while Core Image fills in each input's default value.
		/// </summary>
		public void SetDefaults() { }

		public CIImage Image
		{
			get { return m_values["inputImage"] as CIImage; }
			set { m_values["inputImage"] = value; }
		}

		public virtual CIImage OutputImage => Image;
	}

	public class CIColorControls : CIFilter
	{
		public CIColorControls() : base("CIColorControls") { }

		public float Saturation
		{
			get { return (this[new NSString("inputSaturation")] as NSNumber)?.FloatValue ?? 1f; }
			set { this[new NSString("inputSaturation")] = NSNumber.FromFloat(value); }
		}

		public float Brightness
		{
			get { return (this[new NSString("inputBrightness")] as NSNumber)?.FloatValue ?? 0f; }
			set { this[new NSString("inputBrightness")] = NSNumber.FromFloat(value); }
		}

		public float Contrast
		{
			get { return (this[new NSString("inputContrast")] as NSNumber)?.FloatValue ?? 1f; }
			set { this[new NSString("inputContrast")] = NSNumber.FromFloat(value); }
		}
	}
}
