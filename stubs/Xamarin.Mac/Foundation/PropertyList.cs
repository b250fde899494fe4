// Stand-in for Apple's Foundation (Xamarin.Mac): the XML property-list reader and writer behind NSDictionary/NSArray files.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Foundation
{
	internal static class PropertyList
	{
		public static NSObject Read(string path)
		{
			if (!System.IO.File.Exists(path))
				return null;
			// Only XML property lists are read: a binary one makes XDocument.Load throw, while
			// Foundation reads both formats.
			var root = XDocument.Load(path).Root;
			var first = root?.Name == "plist" ? root.Elements().FirstOrDefault() : root;
			return first == null ? null : FromElement(first);
		}

		static NSObject FromElement(XElement e)
		{
			switch (e.Name.LocalName)
			{
				case "dict":
					var dict = new NSMutableDictionary();
					var items = e.Elements().ToList();
					for (int i = 0; i + 1 < items.Count; i += 2)
						dict[new NSString(items[i].Value)] = FromElement(items[i + 1]);
					return dict;
				case "array":
					return NSArray.FromNSObjects(e.Elements().Select(FromElement).ToArray());
				case "string": return new NSString(e.Value);
				case "integer": return NSNumber.FromInt64(long.Parse(e.Value, CultureInfo.InvariantCulture));
				case "real": return NSNumber.FromDouble(double.Parse(e.Value, CultureInfo.InvariantCulture));
				case "true": return NSNumber.FromBoolean(true);
				case "false": return NSNumber.FromBoolean(false);
				case "date": return (NSDate)DateTime.Parse(e.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
				case "data": return NSData.FromArray(Convert.FromBase64String(e.Value.Trim()));
				default: throw new FormatException("Unknown property-list element " + e.Name);
			}
		}

		public static bool Write(string path, NSObject value)
		{
			try
			{
				var dir = System.IO.Path.GetDirectoryName(path);
				if (!string.IsNullOrEmpty(dir))
					System.IO.Directory.CreateDirectory(dir);
				var doc = new XDocument(new XElement("plist", new XAttribute("version", "1.0"), ToElement(value)));
				doc.Save(path);
				return true;
			}
			catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
			{
				return false;
			}
		}

		static XElement ToElement(NSObject value)
		{
			switch (value)
			{
				case NSDictionary d:
					var e = new XElement("dict");
					foreach (var key in d.Keys)
					{
						e.Add(new XElement("key", key.ToString()));
						e.Add(ToElement(d[key]));
					}
					return e;
				case NSArray a:
					return new XElement("array", Enumerable.Range(0, (int)a.Count).Select(i => ToElement(a.GetItem<NSObject>((nuint)i))));
				case NSNumber n:
					if (n.StringValue == "True" || n.StringValue == "False")
						return new XElement(n.BoolValue ? "true" : "false");
					return n.StringValue.Contains('.') || n.StringValue.Contains('E')
						? new XElement("real", n.DoubleValue.ToString("R", CultureInfo.InvariantCulture))
						: new XElement("integer", n.StringValue);
				case NSDate date:
					return new XElement("date", ((DateTime)date).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
				case NSData data:
					return new XElement("data", Convert.ToBase64String(data.ToArray()));
				case null:
					return new XElement("string", string.Empty);
				default:
					return new XElement("string", value.ToString());
			}
		}
	}
}
