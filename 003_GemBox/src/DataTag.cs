/*
 * Wraps a required byte array and a flag saying whether those bytes are text. GetText decodes the
 * whole array as ASCII only when the flag is set and returns null otherwise. Equality needs the
 * base comparison, the same bytes in order and the same flag; the hash mixes the tag kind, every
 * byte and the flag.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

/// <summary>
/// <para>Tag holding arbitrary data.</para>
/// <para>See <strong>10.5 dataType</strong> in the ICC spec.</para>
/// </summary>
internal sealed class DataTag : ColorSpaceBase, IEquatable<DataTag> {

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] rawData;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool isText;

    public DataTag(byte[] rawData) : this(rawData, false, ColorProfileKind.Unknown) {
    }

    public DataTag(byte[] rawData, bool isText) : this(rawData, isText, ColorProfileKind.Unknown) {
    }

    public DataTag(byte[] rawData, bool isText, ColorProfileKind kind) : base(ArrayKind.Data, kind) {
        // A null array is refused with ArgumentException, not ArgumentNullException; an empty
        // array is accepted.
        this.rawData = rawData ?? throw new ArgumentException(StringTable.GetLabel(-535608184));
        this.isText = isText;
    }

    // ------------------------------------------------------------------------------------------ //
    // ------------------------------------- PUBLIC METHODS ------------------------------------- //
    // ------------------------------------------------------------------------------------------ //

    public byte[] GetRawData() {
        // Returns the stored array itself, so writes to it change this tag's text, equality and
        // hash.
        return rawData;
    }

    public bool IsText() {
        return isText;
    }

    public string GetText() {
        if (!IsText()) {
            return null;
        }

        // Encoding.ASCII substitutes '?' for any byte above 127, so non-ASCII data comes back
        // altered rather than failing.
        return Encoding.ASCII.GetString(GetRawData(), 0, GetRawData().Length);
    }

    // ------------------------------------------------------------------------------------------ //
    // ------------------------------------ OBJECT OVERRIDES ------------------------------------ //
    // ------------------------------------------------------------------------------------------ //

    public override bool Equals(ColorSpaceBase other) {
        return other is DataTag equatable && Equals(equatable);
    }

    public bool Equals(DataTag other) {
        if (other == null) {
            return false;
        }

        if (this == other) {
            return true;
        }

        // Two tags with the same bytes but a different text flag are unequal.
        return base.Equals(other) && GetRawData().AsSpan().SequenceEqual(other.GetRawData()) && IsText() == other.IsText();
    }

    public override bool Equals(object obj) {
        return obj is DataTag equatable && Equals(equatable);
    }

    public override int GetHashCode() {
        var hash = default(HashBuilder);
        hash.Add(GetTagKind());
        // Hashing every byte makes the cost of the hash grow with the data length.
        foreach (byte b in GetRawData()) {
            hash.Add(b);
        }
        hash.Add(IsText());
        return hash.ToHashCode();
    }
}
