// Stand-in for SkiaSharp.Extended.Svg: SKSvg.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SkiaSharp.Extended.Svg
{
	/// <summary>Reads an SVG document's canvas size (width/height, else the viewBox); the picture it gives
	/// is recorded on that canvas with nothing drawn in it.</summary>
	public class SKSvg
	{
		public SKSize CanvasSize { get; private set; }

		public SKPicture Picture { get; private set; }

		public SKPicture Load(string filename)
		{
			using (var stream = File.OpenRead(filename))
				return Load(stream);
		}

		public SKPicture Load(Stream stream)
		{
			var root = XDocument.Load(stream).Root;
			if (root == null || root.Name.LocalName != "svg")
				throw new InvalidDataException("The document is not SVG");
			var viewBox = ((string)root.Attribute("viewBox"))?.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
			float width = Length((string)root.Attribute("width"), viewBox != null && viewBox.Length == 4 ? viewBox[2] : 0);
			float height = Length((string)root.Attribute("height"), viewBox != null && viewBox.Length == 4 ? viewBox[3] : 0);
			CanvasSize = new SKSize(width, height);
			using (var recorder = new SKPictureRecorder())
			{
				recorder.BeginRecording(SKRect.Create(width, height));
				// The library draws the SVG's elements into this picture; here recording stops at
				// once, so the picture stays blank.
				Picture = recorder.EndRecording();
			}
			return Picture;
		}

		static float Length(string text, float fallback)
		{
			if (string.IsNullOrEmpty(text) || text.EndsWith("%"))
				return fallback;
			var number = new string(text.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
			float value;
			return float.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
		}
	}
}
