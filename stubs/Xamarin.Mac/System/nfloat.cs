// Stand-in for Apple's native types (Xamarin.Mac): nfloat, the native-size floating-point number (64-bit here).
using System.Globalization;

namespace System
{
	[Serializable]
	public readonly struct nfloat : IComparable, IComparable<nfloat>, IEquatable<nfloat>, IFormattable, IConvertible
	{
		readonly double v;

		public nfloat(float value) { v = value; }
		public nfloat(double value) { v = value; }

		public static readonly nfloat MaxValue = new nfloat(double.MaxValue);
		public static readonly nfloat MinValue = new nfloat(double.MinValue);
		public static readonly nfloat Epsilon = new nfloat(double.Epsilon);
		public static readonly nfloat NaN = new nfloat(double.NaN);
		public static readonly nfloat NegativeInfinity = new nfloat(double.NegativeInfinity);
		public static readonly nfloat PositiveInfinity = new nfloat(double.PositiveInfinity);
		public static readonly int Size = 8;

		public double Value => v;

		public static bool IsNaN(nfloat f) => double.IsNaN(f.v);
		public static bool IsInfinity(nfloat f) => double.IsInfinity(f.v);
		public static bool IsPositiveInfinity(nfloat f) => double.IsPositiveInfinity(f.v);
		public static bool IsNegativeInfinity(nfloat f) => double.IsNegativeInfinity(f.v);

		public static nfloat Parse(string s) => new nfloat(double.Parse(s, CultureInfo.CurrentCulture));
		public static nfloat Parse(string s, IFormatProvider provider) => new nfloat(double.Parse(s, provider));
		public static nfloat Parse(string s, NumberStyles style, IFormatProvider provider) => new nfloat(double.Parse(s, style, provider));

		public static bool TryParse(string s, out nfloat result)
		{
			double d;
			bool ok = double.TryParse(s, out d);
			result = new nfloat(d);
			return ok;
		}

		public static bool TryParse(string s, NumberStyles style, IFormatProvider provider, out nfloat result)
		{
			double d;
			bool ok = double.TryParse(s, style, provider, out d);
			result = new nfloat(d);
			return ok;
		}

		public static implicit operator nfloat(sbyte value) => new nfloat(value);
		public static implicit operator nfloat(byte value) => new nfloat(value);
		public static implicit operator nfloat(char value) => new nfloat(value);
		public static implicit operator nfloat(short value) => new nfloat(value);
		public static implicit operator nfloat(ushort value) => new nfloat(value);
		public static implicit operator nfloat(int value) => new nfloat(value);
		public static implicit operator nfloat(uint value) => new nfloat(value);
		public static implicit operator nfloat(long value) => new nfloat(value);
		public static implicit operator nfloat(ulong value) => new nfloat(value);
		public static implicit operator nfloat(nint value) => new nfloat((long)value);
		public static implicit operator nfloat(nuint value) => new nfloat((ulong)value);
		public static implicit operator nfloat(float value) => new nfloat(value);
		public static explicit operator nfloat(double value) => new nfloat(value);
		public static explicit operator nfloat(decimal value) => new nfloat((double)value);

		public static implicit operator double(nfloat value) => value.v;
		public static explicit operator float(nfloat value) => (float)value.v;
		public static explicit operator decimal(nfloat value) => (decimal)value.v;
		public static explicit operator sbyte(nfloat value) => (sbyte)value.v;
		public static explicit operator byte(nfloat value) => (byte)value.v;
		public static explicit operator char(nfloat value) => (char)value.v;
		public static explicit operator short(nfloat value) => (short)value.v;
		public static explicit operator ushort(nfloat value) => (ushort)value.v;
		public static explicit operator int(nfloat value) => (int)value.v;
		public static explicit operator uint(nfloat value) => (uint)value.v;
		public static explicit operator long(nfloat value) => (long)value.v;
		public static explicit operator ulong(nfloat value) => (ulong)value.v;
		public static explicit operator nint(nfloat value) => (nint)(long)value.v;
		public static explicit operator nuint(nfloat value) => (nuint)(ulong)value.v;

		public static nfloat operator +(nfloat v) => v;
		public static nfloat operator -(nfloat v) => new nfloat(-v.v);
		public static nfloat operator ++(nfloat v) => new nfloat(v.v + 1);
		public static nfloat operator --(nfloat v) => new nfloat(v.v - 1);
		public static nfloat operator +(nfloat l, nfloat r) => new nfloat(l.v + r.v);
		public static nfloat operator -(nfloat l, nfloat r) => new nfloat(l.v - r.v);
		public static nfloat operator *(nfloat l, nfloat r) => new nfloat(l.v * r.v);
		public static nfloat operator /(nfloat l, nfloat r) => new nfloat(l.v / r.v);
		public static nfloat operator %(nfloat l, nfloat r) => new nfloat(l.v % r.v);

		public static bool operator ==(nfloat l, nfloat r) => l.v == r.v;
		public static bool operator !=(nfloat l, nfloat r) => l.v != r.v;
		public static bool operator <(nfloat l, nfloat r) => l.v < r.v;
		public static bool operator >(nfloat l, nfloat r) => l.v > r.v;
		public static bool operator <=(nfloat l, nfloat r) => l.v <= r.v;
		public static bool operator >=(nfloat l, nfloat r) => l.v >= r.v;

		public int CompareTo(nfloat other) => v.CompareTo(other.v);
		/// <summary>
		/// A boxed double is compared by value here, whereas Xamarin.Mac's nfloat throws
		/// ArgumentException for any object that is not an nfloat.
		/// </summary>
		public int CompareTo(object obj) => obj is nfloat f ? CompareTo(f) : v.CompareTo(obj);
		public bool Equals(nfloat other) => v.Equals(other.v);
		public override bool Equals(object obj) => obj is nfloat f && Equals(f);
		public override int GetHashCode() => v.GetHashCode();

		public override string ToString() => v.ToString();
		public string ToString(string format) => v.ToString(format);
		public string ToString(IFormatProvider provider) => v.ToString(provider);
		public string ToString(string format, IFormatProvider provider) => v.ToString(format, provider);

		TypeCode IConvertible.GetTypeCode() => TypeCode.Double;
		bool IConvertible.ToBoolean(IFormatProvider p) => ((IConvertible)v).ToBoolean(p);
		byte IConvertible.ToByte(IFormatProvider p) => ((IConvertible)v).ToByte(p);
		char IConvertible.ToChar(IFormatProvider p) => ((IConvertible)v).ToChar(p);
		DateTime IConvertible.ToDateTime(IFormatProvider p) => ((IConvertible)v).ToDateTime(p);
		decimal IConvertible.ToDecimal(IFormatProvider p) => ((IConvertible)v).ToDecimal(p);
		double IConvertible.ToDouble(IFormatProvider p) => v;
		short IConvertible.ToInt16(IFormatProvider p) => ((IConvertible)v).ToInt16(p);
		int IConvertible.ToInt32(IFormatProvider p) => ((IConvertible)v).ToInt32(p);
		long IConvertible.ToInt64(IFormatProvider p) => ((IConvertible)v).ToInt64(p);
		sbyte IConvertible.ToSByte(IFormatProvider p) => ((IConvertible)v).ToSByte(p);
		float IConvertible.ToSingle(IFormatProvider p) => (float)v;
		string IConvertible.ToString(IFormatProvider p) => v.ToString(p);
		object IConvertible.ToType(Type t, IFormatProvider p) => t == typeof(nfloat) ? this : ((IConvertible)v).ToType(t, p);
		ushort IConvertible.ToUInt16(IFormatProvider p) => ((IConvertible)v).ToUInt16(p);
		uint IConvertible.ToUInt32(IFormatProvider p) => ((IConvertible)v).ToUInt32(p);
		ulong IConvertible.ToUInt64(IFormatProvider p) => ((IConvertible)v).ToUInt64(p);
	}
}
