// Stand-in for the ScottGarland BigInteger library: an immutable arbitrary-precision integer class over System.Numerics.BigInteger.
using System.Globalization;

namespace ScottGarland
{
    public class BigInteger
    {
        readonly System.Numerics.BigInteger value;

        public BigInteger()
        {
        }

        public BigInteger(long value)
        {
            this.value = value;
        }

        /// <summary>Decimal digits with an optional leading '-'.</summary>
        public BigInteger(string digits)
        {
            value = System.Numerics.BigInteger.Parse(digits, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
        }

        BigInteger(System.Numerics.BigInteger value)
        {
            this.value = value;
        }

        public static implicit operator BigInteger(long value)
        {
            return new BigInteger(value);
        }

        public static BigInteger operator -(BigInteger a)
        {
            return new BigInteger(-a.value);
        }

        public static BigInteger operator +(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.value + b.value);
        }

        public static BigInteger operator -(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.value - b.value);
        }

        public static BigInteger operator *(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.value * b.value);
        }

        /// <summary>Integer division, truncated toward zero.</summary>
        public static BigInteger operator /(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.value / b.value);
        }

        public static bool operator ==(BigInteger a, BigInteger b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (a is null || b is null)
            {
                return false;
            }
            return a.value == b.value;
        }

        public static bool operator !=(BigInteger a, BigInteger b)
        {
            return !(a == b);
        }

        public static bool operator <(BigInteger a, BigInteger b)
        {
            return a.value < b.value;
        }

        public static bool operator >(BigInteger a, BigInteger b)
        {
            return a.value > b.value;
        }

        public static bool operator <=(BigInteger a, BigInteger b)
        {
            return a.value <= b.value;
        }

        public static bool operator >=(BigInteger a, BigInteger b)
        {
            return a.value >= b.value;
        }

        /// <summary>The value as an int, clamped to the int range.</summary>
        public static int ToInt32(BigInteger a)
        {
            if (a.value > int.MaxValue)
            {
                return int.MaxValue;
            }
            if (a.value < int.MinValue)
            {
                return int.MinValue;
            }
            return (int)a.value;
        }

        public override bool Equals(object obj)
        {
            return obj is BigInteger other && value == other.value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <summary>Plain decimal digits, '-' first when negative.</summary>
        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
