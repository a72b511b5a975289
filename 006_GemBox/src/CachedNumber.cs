/*
 * Integer number objects that never change, with shared preallocated instances for every value
 * from -100 to 1000. The static constructor fills a 1101-slot cache. FromInt32 hands out cached
 * instances inside that range and allocates new ones outside it. FromInt64 sends any value that
 * fits in int through FromInt32, so only values beyond int range become the long-backed subclass.
 * Equality and hashing compare values only within one of the two private subclasses.
 */
using System.Diagnostics;
using System.Globalization;
using System.Linq;

internal abstract class CachedNumber : NumericObject
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly CachedNumber[] _cache;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly CachedNumber Zero;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly CachedNumber One;

    internal abstract bool IsLongForm();

    private protected abstract int GetInt32Value();

    private protected abstract long GetInt64Value();

    private protected CachedNumber()
    {
    }

    static CachedNumber()
    {
        // Range(-100, 1101) yields -100 through 1000 inclusive, so a value's slot index is value +
        // 100: -100 sits at 0 and 1000 at 1100.
        CachedNumber[] cache = Enumerable.Range(-100, 1101).Select(static x => new SmallNumber(x)).ToArray();
        _cache = cache;
        // Must follow the _cache assignment, since FromInt32 indexes that array.
        Zero = FromInt32(0);
        One = FromInt32(1);
    }

    public sealed override bool IsInteger()
    {
        return true;
    }

    public int GetInt32()
    {
        return GetInt32Value();
    }

    internal long GetInt64()
    {
        return GetInt64Value();
    }

    public static CachedNumber FromInt32(int value)
    {
        // Outside the cached range each call returns a fresh instance, so calling with 1001 twice
        // gives two distinct objects that are still Equal; calling with 5 returns the shared
        // _cache[105].
        if (value < -100 || value > 1000)
        {
            return new SmallNumber(value);
        }

        return _cache[value + 100];
    }

    internal static CachedNumber FromNullableInt32(int? value)
    {
        if (!value.HasValue)
        {
            return null;
        }

        return FromInt32(value.Value);
    }

    internal static CachedNumber FromInt64(long value)
    {
        // Every int-sized value stays a SmallNumber, so a SmallNumber and a LargeNumber made here
        // never hold the same value. That is what lets Equals reject the other subclass outright.
        if (value < int.MinValue || value > int.MaxValue)
        {
            return new LargeNumber(value);
        }

        return FromInt32((int)value);
    }

    private sealed class SmallNumber : CachedNumber
    {
        private readonly int _value;

        internal SmallNumber(int value)
        {
            _value = value;
        }

        public int GetValue2()
        {
            return _value;
        }

        private protected override double GetDoubleValue()
        {
            return GetValue2();
        }

        private protected override int GetInt32Value()
        {
            return GetValue2();
        }

        private protected override long GetInt64Value()
        {
            return GetValue2();
        }

        internal override bool IsLongForm()
        {
            return false;
        }

        public override bool Equals(object obj)
        {
            var other = obj as SmallNumber;
            // Only another SmallNumber can compare equal, and the int value serves directly as its
            // own hash code.
            return other != null && EqualsCore(other);
        }

        private bool EqualsCore(SmallNumber other)
        {
            if (other == null)
            {
                return false;
            }

            return GetValue2() == other.GetValue2();
        }

        public override int GetHashCode()
        {
            return GetValue2();
        }

        public override string ToString()
        {
            // Invariant formatting keeps the text the same whatever the current culture is.
            return GetValue2().ToString(null, NumberFormatInfo.InvariantInfo);
        }
    }

    private sealed class LargeNumber : CachedNumber
    {
        private readonly long _value;

        internal LargeNumber(long value)
        {
            _value = value;
        }

        public long GetValue3()
        {
            return _value;
        }

        private protected override double GetDoubleValue()
        {
            return GetValue3();
        }

        private protected override int GetInt32Value()
        {
            // The checked cast throws OverflowException when the long does not fit in int, which
            // holds for every instance FromInt64 creates.
            return checked((int)GetValue3());
        }

        private protected override long GetInt64Value()
        {
            return GetValue3();
        }

        internal override bool IsLongForm()
        {
            return true;
        }

        public override bool Equals(object obj)
        {
            var other = obj as LargeNumber;
            return other != null && EqualsCore(other);
        }

        private bool EqualsCore(LargeNumber other)
        {
            if (other == null)
            {
                return false;
            }

            return GetValue3() == other.GetValue3();
        }

        public override int GetHashCode()
        {
            return GetValue3().GetHashCode();
        }

        public override string ToString()
        {
            return GetValue3().ToString(null, NumberFormatInfo.InvariantInfo);
        }
    }
}
