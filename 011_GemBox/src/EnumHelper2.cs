/// <summary>
/// Generic enum helpers that reinterpret enum values as raw integers. FromValueOr finds the
/// declared member with a given int value, and ContainsFlags tests whether every bit of a mask is
/// set.
/// </summary>
internal static class EnumHelper2 {
    public static TEnum FromValueOr<TEnum>(int number, TEnum fallback) where TEnum : global::System.Enum {
        foreach (TEnum value in global::System.Enum.GetValues(typeof(TEnum))) {
            TEnum copy = value;
            // Returns the first declared member whose bits, read as an int, equal number; with no
            // match the fallback is returned.
            if (number == global::System.Runtime.CompilerServices.Unsafe.As<TEnum, int>(ref copy))
                return value;
        }
        return fallback;
    }

    public static bool ContainsFlags<TEnum>(TEnum value, TEnum flags) where TEnum : global::System.Enum {
        uint v = global::System.Runtime.CompilerServices.Unsafe.As<TEnum, uint>(ref flags);
        // True only when all bits of flags are present: value 6 with flags 4 gives true, with
        // flags 5 gives false, and flags 0 always gives true.
        return (global::System.Runtime.CompilerServices.Unsafe.As<TEnum, uint>(ref value) & v) == v;
    }
}
