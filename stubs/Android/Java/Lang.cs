// Stand-in for Mono.Android's Java.Lang types: the base of every bound object, which here also
// carries a plain value (view tags, SQL arguments) and converts it back as the Java side would.
using System;

namespace Java.Lang
{
    public interface ICharSequence { }

    public class String : Object, ICharSequence
    {
        public String(string value) : base(value) { }
    }

    public class Object : IDisposable, IConvertible, Android.Runtime.IJavaObject
    {
        public readonly object Value;
        public Object() { Value = this; }
        public Object(object value) { Value = value; }

        public static implicit operator Object(string value) => new String(value);
        public static implicit operator Object(int value) => new Object(value);
        public static implicit operator Object(long value) => new Object(value);

        /// <summary>
        /// Releases nothing here; Mono.Android's Dispose drops the Java peer.
        /// </summary>
        public virtual void Dispose() { }
        /// <summary>
        /// Without a Value this gives the .NET type name, not the result of Java's toString.
        /// </summary>
        public override string ToString() => ReferenceEquals(Value, this) ? base.ToString() : Convert.ToString(Value);

        T To<T>() => (T)Convert.ChangeType(Value, typeof(T));
        TypeCode IConvertible.GetTypeCode() => Convert.GetTypeCode(Value);
        bool IConvertible.ToBoolean(IFormatProvider p) => To<bool>();
        byte IConvertible.ToByte(IFormatProvider p) => To<byte>();
        char IConvertible.ToChar(IFormatProvider p) => To<char>();
        DateTime IConvertible.ToDateTime(IFormatProvider p) => To<DateTime>();
        decimal IConvertible.ToDecimal(IFormatProvider p) => To<decimal>();
        double IConvertible.ToDouble(IFormatProvider p) => To<double>();
        short IConvertible.ToInt16(IFormatProvider p) => To<short>();
        int IConvertible.ToInt32(IFormatProvider p) => To<int>();
        long IConvertible.ToInt64(IFormatProvider p) => To<long>();
        sbyte IConvertible.ToSByte(IFormatProvider p) => To<sbyte>();
        float IConvertible.ToSingle(IFormatProvider p) => To<float>();
        string IConvertible.ToString(IFormatProvider p) => ToString();
        object IConvertible.ToType(Type t, IFormatProvider p) => Convert.ChangeType(Value, t);
        ushort IConvertible.ToUInt16(IFormatProvider p) => To<ushort>();
        uint IConvertible.ToUInt32(IFormatProvider p) => To<uint>();
        ulong IConvertible.ToUInt64(IFormatProvider p) => To<ulong>();
    }

    public class IllegalArgumentException : Exception
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class UnsupportedOperationException : Exception { }
}
