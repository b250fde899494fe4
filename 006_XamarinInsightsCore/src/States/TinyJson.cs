/*
 * Writes any value to a JSON string by recursive reflection; there is no reader. Serialize starts
 * Write at depth 0, and Write picks a form from the value's runtime type. Dictionaries, sequences
 * and other objects recurse with depth + 1, other objects going through WriteObject and
 * WriteMember. Every string, key and member name goes through WriteString for quoting and
 * escaping. Envelope.ToString uses it to turn an event's data dictionary into the blob text.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using Xamarin.InsightsCore.Attributes;

namespace Xamarin.InsightsCore.States
{
	/// <summary>
	/// Writes an object as JSON: public fields, then public readable properties, leaving out
	/// members marked [JsonIgnore]; dictionaries become objects and other sequences arrays.
	/// </summary>
	internal static class TinyJson
	{
		/// <summary>
		/// Values nested deeper than this are written as null, so an object that refers to itself
		/// stops after a few levels instead of recursing without end.
		/// </summary>
		const int maxDepth = 8;

		public static string Serialize(object value)
		{
			var builder = new StringBuilder ();
			Write (builder, value, 0);
			return builder.ToString ();
		}

		static void Write(StringBuilder builder, object value, int depth)
		{
			if (value == null || depth > maxDepth) {
				builder.Append ("null");
			} else if (value is string || value is char || value is Enum || value is Guid || value is MemberInfo || value is Assembly || value is Module) {
				WriteString (builder, value.ToString ());
			} else if (value is bool) {
				builder.Append ((bool)value ? "true" : "false");
			} else if (value is DateTime || value is DateTimeOffset) {
				WriteString (builder, ((IFormattable)value).ToString ("o", CultureInfo.InvariantCulture));
			} else if (value.GetType ().IsPrimitive || value is decimal) {
				builder.Append (Convert.ToString (value, CultureInfo.InvariantCulture));
			} else if (value is IDictionary) {
				var first = true;
				builder.Append ('{');
				foreach (DictionaryEntry entry in (IDictionary)value) {
					if (!first) builder.Append (',');
					first = false;
					WriteString (builder, Convert.ToString (entry.Key, CultureInfo.InvariantCulture));
					builder.Append (':');
					Write (builder, entry.Value, depth + 1);
				}
				builder.Append ('}');
			} else if (value is IEnumerable) {
				var first = true;
				builder.Append ('[');
				foreach (var item in (IEnumerable)value) {
					if (!first) builder.Append (',');
					first = false;
					Write (builder, item, depth + 1);
				}
				builder.Append (']');
			} else {
				WriteObject (builder, value, depth);
			}
		}

		static void WriteObject(StringBuilder builder, object value, int depth)
		{
			var first = true;
			builder.Append ('{');
			var type = value.GetType ();
			// Fields are written before properties; members marked JsonIgnore, including through
			// inheritance, are skipped.
			foreach (var field in type.GetFields (BindingFlags.Public | BindingFlags.Instance)) {
				if (field.IsDefined (typeof(JsonIgnoreAttribute), true))
					continue;
				WriteMember (builder, field.Name, field.GetValue (value), ref first, depth);
			}
			foreach (var property in type.GetProperties (BindingFlags.Public | BindingFlags.Instance)) {
				if (!property.CanRead || property.GetIndexParameters ().Length > 0 || property.IsDefined (typeof(JsonIgnoreAttribute), true))
					continue;
				object memberValue;
				// A getter that throws drops only that member, and the rest of the object is still
				// written.
				try {
					memberValue = property.GetValue (value);
				} catch (Exception) {
					continue;
				}
				WriteMember (builder, property.Name, memberValue, ref first, depth);
			}
			builder.Append ('}');
		}

		static void WriteMember(StringBuilder builder, string name, object value, ref bool first, int depth)
		{
			if (!first) builder.Append (',');
			first = false;
			WriteString (builder, name);
			builder.Append (':');
			Write (builder, value, depth + 1);
		}

		static void WriteString(StringBuilder builder, string text)
		{
			builder.Append ('"');
			foreach (var c in text) {
				switch (c) {
				case '"': builder.Append ("\\\""); break;
				case '\\': builder.Append ("\\\\"); break;
				case '\n': builder.Append ("\\n"); break;
				case '\r': builder.Append ("\\r"); break;
				case '\t': builder.Append ("\\t"); break;
				default:
					if (c < ' ')
						builder.Append ("\\u").Append (((int)c).ToString ("x4"));
					else
						builder.Append (c);
					break;
				}
			}
			builder.Append ('"');
		}
	}
}
