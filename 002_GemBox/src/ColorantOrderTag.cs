/*
 * Holds an ICC colorant-order tag as a raw byte array and gives it value equality. Two tags are
 * equal when the base element compares equal and their bytes match one for one, and the hash mixes
 * a base value with every data byte.
 */
using System;

sealed class ColorantOrderTag : ElementBase, IEquatable<ColorantOrderTag>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly byte[] data;

    public ColorantOrderTag(byte[] a) : this(a, CurveKind.Unknown)
    {
    }

    public ColorantOrderTag(byte[] a, CurveKind b) : base(IccTagType.ColorantOrder, b)
    {
        Guard2.RequireNotNull(a, ResourceStrings.ResolveString(1898411068));
        // Null is rejected, and the length is range-checked against 1 and 15; both failures use
        // the same resource message.
        Guard2.RequireInRange(a.Length, 1, 15, ResourceStrings.ResolveString(1898411068));
        // The array is stored as given rather than copied, so later changes by the caller show
        // through GetData and change Equals and GetHashCode.
        this.data = a;
    }

    public byte[] GetData()
    {
        return this.data;
    }

    public override bool Equals(ElementBase a) => a is ColorantOrderTag b && this.Equals(b);

    public bool Equals(ColorantOrderTag a) =>
        a != null && (ReferenceEquals(this, a) || (base.Equals(a) && this.GetData().AsSpan().SequenceEqual(a.GetData())));

    public override bool Equals(object a) => a is ColorantOrderTag b && this.Equals(b);

    public override int GetHashCode()
    {
        var hash = new HashCode();
        // The value from the base's ihc goes in first, then every byte of the data, so tags with
        // different bytes usually hash apart.
        hash.Add(this.ihc());
        hash.AddBytes(this.GetData());
        return hash.ToHashCode();
    }
}
