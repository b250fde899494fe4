// Stand-in for Apple's CoreGraphics (Xamarin.Mac): the drawing enumerations (CGPathDrawingMode, CGLineCap, CGLineJoin, CGBlendMode, CGBitmapFlags, CGImageAlphaInfo, CGColorRenderingIntent, CGGradientDrawingOptions, CGInterpolationQuality, CGTextDrawingMode).
using System;

namespace CoreGraphics
{
	public enum CGPathDrawingMode
	{
		Fill = 0,
		EOFill = 1,
		Stroke = 2,
		FillStroke = 3,
		EOFillStroke = 4,
	}

	public enum CGLineCap
	{
		Butt = 0,
		Round = 1,
		Square = 2,
	}

	public enum CGLineJoin
	{
		Miter = 0,
		Round = 1,
		Bevel = 2,
	}

	public enum CGBlendMode
	{
		Normal = 0,
		Multiply = 1,
		Screen = 2,
		Overlay = 3,
		Darken = 4,
		Lighten = 5,
		ColorDodge = 6,
		ColorBurn = 7,
		SoftLight = 8,
		HardLight = 9,
		Difference = 10,
		Exclusion = 11,
		Hue = 12,
		Saturation = 13,
		Color = 14,
		Luminosity = 15,
		Clear = 16,
		Copy = 17,
		SourceIn = 18,
		SourceOut = 19,
		SourceAtop = 20,
		DestinationOver = 21,
		DestinationIn = 22,
		DestinationOut = 23,
		DestinationAtop = 24,
		XOR = 25,
		PlusDarker = 26,
		PlusLighter = 27,
	}

	[Flags]
	public enum CGBitmapFlags : uint
	{
		None = 0,
		PremultipliedLast = 1,
		PremultipliedFirst = 2,
		Last = 3,
		First = 4,
		NoneSkipLast = 5,
		NoneSkipFirst = 6,
		Only = 7,
		AlphaInfoMask = 0x1F,
		FloatComponents = 1 << 8,
		ByteOrderMask = 0x7000,
		ByteOrderDefault = 0,
		ByteOrder16Little = 1 << 12,
		ByteOrder32Little = 2 << 12,
		ByteOrder16Big = 3 << 12,
		ByteOrder32Big = 4 << 12,
	}

	public enum CGImageAlphaInfo : uint
	{
		None = 0,
		PremultipliedLast = 1,
		PremultipliedFirst = 2,
		Last = 3,
		First = 4,
		NoneSkipLast = 5,
		NoneSkipFirst = 6,
		Only = 7,
	}

	public enum CGColorRenderingIntent
	{
		Default = 0,
		AbsoluteColorimetric = 1,
		RelativeColorimetric = 2,
		Perceptual = 3,
		Saturation = 4,
	}

	[Flags]
	public enum CGGradientDrawingOptions : uint
	{
		None = 0,
		DrawsBeforeStartLocation = 1,
		DrawsAfterEndLocation = 2,
	}

	public enum CGInterpolationQuality
	{
		Default = 0,
		None = 1,
		Low = 2,
		High = 3,
		Medium = 4,
	}
}
