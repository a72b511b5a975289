using System.Diagnostics;
using System.Runtime.CompilerServices;

/// <summary>
/// Unpacks the 32-bit code looked up for a code point: bits 24-31 give the category, bits 16-23 the
/// subtype and bits 0-15 a reference code point.
/// </summary>
internal readonly struct PackedIndex
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly uint value;

    public PackedIndex(CodePoint codePoint)
    {
        this.value = LazyResolvers.GetPrimaryCode((uint) codePoint.bemj());
    }

    public PackedCategory GetCategory()
    {
        return (PackedCategory) (int) (this.value >> 24);
    }

    public ToggleState GetSubtype()
    {
        return (ToggleState) (int) (this.value >> 16 & (uint) byte.MaxValue);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool TryGetReference(out CodePoint reference)
    {
        // A zero subtype means there is no reference. Otherwise, for 0x010200E9 for example, the
        // subtype is 2 and the reference is 0x00E9.
        if (this.GetSubtype() == default (ToggleState))
        {
            reference = default (CodePoint);
            return false;
        }
        reference = new CodePoint(this.value & (uint) ushort.MaxValue);
        return true;
    }
}
