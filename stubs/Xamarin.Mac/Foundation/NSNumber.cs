// Stand-in for Apple's Foundation (Xamarin.Mac): NSNumber.
using System;
using System.Globalization;

namespace Foundation
{
	public class NSNumber : NSValue, IComparable<NSNumber>
	{
		readonly object m_value;

		NSNumber(object value) { m_value = value; }

		public NSNumber(int value) : this((object)value) { }
		public NSNumber(long value) : this((object)value) { }
		public NSNumber(double value) : this((object)value) { }
		public NSNumber(float value) : this((object)value) { }
		public NSNumber(bool value) : this((object)value) { }
		public NSNumber(uint value) : this((object)value) { }
		public NSNumber(ulong value) : this((object)value) { }
		public NSNumber(nfloat value) : this((object)(double)value) { }

		public static NSNumber FromInt32(int value) => new NSNumber(value);
		public static NSNumber FromInt64(long value) => new NSNumber(value);
		public static NSNumber FromInt16(short value) => new NSNumber((object)value);
		public static NSNumber FromByte(byte value) => new NSNumber((object)value);
		public static NSNumber FromUInt32(uint value) => new NSNumber(value);
		public static NSNumber FromUInt64(ulong value) => new NSNumber(value);
		public static NSNumber FromNUInt(nuint value) => new NSNumber((ulong)value);
		public static NSNumber FromFloat(float value) => new NSNumber(value);
		public static NSNumber FromDouble(double value) => new NSNumber(value);
		public static NSNumber FromNFloat(nfloat value) => new NSNumber(value);
		public static NSNumber FromBoolean(bool value) => new NSNumber(value);

		IConvertible Value => (IConvertible)m_value;

		public int Int32Value => Value.ToInt32(CultureInfo.InvariantCulture);
		public long Int64Value => Value.ToInt64(CultureInfo.InvariantCulture);
		public nint NIntValue => (nint)Int64Value;
		public float FloatValue => Value.ToSingle(CultureInfo.InvariantCulture);
		public double DoubleValue => Value.ToDouble(CultureInfo.InvariantCulture);
		public bool BoolValue => Value.ToBoolean(CultureInfo.InvariantCulture);
		/// <summary>
		/// A boolean gives True or False here, while Foundation's stringValue gives 1 or 0.
		/// </summary>
		public string StringValue => Convert.ToString(m_value, CultureInfo.InvariantCulture);

		public override string Description => StringValue;

		public override string ToString() => StringValue;

		/// <summary>
		/// Values compare as doubles here, so two 64-bit integers above 2^53 that differ by one
		/// come out equal, whereas Foundation compares such integers exactly.
		/// </summary>
		protected override bool IsEqualTo(NSObject other) => other is NSNumber n && n.DoubleValue == DoubleValue;

		public override int GetHashCode() => DoubleValue.GetHashCode();

		public int CompareTo(NSNumber other) => DoubleValue.CompareTo(other?.DoubleValue ?? double.MinValue);

		public static implicit operator NSNumber(int value) => new NSNumber(value);
		public static implicit operator NSNumber(long value) => new NSNumber(value);
		public static implicit operator NSNumber(float value) => new NSNumber(value);
		public static implicit operator NSNumber(double value) => new NSNumber(value);
		public static implicit operator NSNumber(bool value) => new NSNumber(value);

		public static explicit operator int(NSNumber n) => n.Int32Value;
		public static explicit operator long(NSNumber n) => n.Int64Value;
		public static explicit operator float(NSNumber n) => n.FloatValue;
		public static explicit operator double(NSNumber n) => n.DoubleValue;
		public static explicit operator bool(NSNumber n) => n.BoolValue;
	}
}
