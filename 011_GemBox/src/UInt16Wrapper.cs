/*
 * Wraps a ushort of kind Short, formats it with the invariant culture, and widens the values
 * __n1973ebeff95db3c30b509b3e accepts. CloneWrapper copies through the private constructor, which
 * passes the original to the base as a ValueHandle.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
internal sealed class UInt16Wrapper : ValueBase<ushort>
{
    public UInt16Wrapper(ValueSource<ushort> source) : base(source)
    {
    }

    public UInt16Wrapper(ValueReference reference) : base(reference)
    {
    }

    private UInt16Wrapper(UInt16Wrapper other) : base((ValueHandle)other)
    {
    }

    [SpecialName]
    public override ValueKind __n5d064557bafb35fefe192da1() => ValueKind.Short;

    [SpecialName]
    protected override string FormatValue()
    {
        return __n3ff96594debb8f912a973d48()
            .ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Anything the base accepts wins. Otherwise an int from 0 to 65535, or a non-negative short,
    /// is passed to __nfd25d274bd256450aec4e93a and true is returned. For example, 300 passes as
    /// 300, while 70000 or -1 give false, as does any other type the base rejects.
    /// </summary>
    public override bool __n1973ebeff95db3c30b509b3e(object value)
    {
        if (base.__n1973ebeff95db3c30b509b3e(value))
        {
            return true;
        }

        switch (value)
        {
            case int intValue when intValue >= 0 && intValue <= 0xFFFF:
                __nfd25d274bd256450aec4e93a(unchecked((ushort)intValue));
                return true;
            case short shortValue when shortValue >= 0:
                __nfd25d274bd256450aec4e93a(unchecked((ushort)shortValue));
                return true;
            default: return false;
        }
    }

    public override IMatchable CloneWrapper() => new UInt16Wrapper(this);
}
