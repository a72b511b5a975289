// DCH.cs

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal static class WhitePoints {
    /// <summary>
    /// Fixed three-component constants, each with a middle component of exactly 1.
    /// </summary>
    public static readonly Paint2 WhitePoint01 = new(1.0985f, 1f, 0.35585f);
    public static readonly Paint2 WhitePoint02 = new(0.99072f, 1f, 0.85223f);
    public static readonly Paint2 WhitePoint03 = new(0.98074f, 1f, 1.18232f);
    public static readonly Paint2 WhitePoint04 = new(0.96422f, 1f, 0.82521f);
    public static readonly Paint2 WhitePoint05 = new(0.95682f, 1f, 0.92149f);
    public static readonly Paint2 WhitePoint06 = new(0.95047f, 1f, 1.08883f);
    public static readonly Paint2 WhitePoint07 = new(0.94972f, 1f, 1.22638f);
    public static readonly Paint2 WhitePoint08 = new(1f, 1f, 1f);
    public static readonly Paint2 WhitePoint09 = new(0.99186f, 1f, 0.67393f);
    public static readonly Paint2 WhitePoint10 = new(0.95041f, 1f, 1.08747f);
    public static readonly Paint2 WhitePoint11 = new(1.00962f, 1f, 0.6435f);
}

internal abstract class Record {
    public abstract int GetIndex(ushort s);

    protected Record() { }

    /// <summary>
    /// Seeks to the absolute position b and reads a big-endian 16-bit tag. Tag 1 or 2 selects the
    /// subtype whose Read parses the rest, and any other tag throws with the tag value in the
    /// message.
    /// </summary>
    public static Record ReadRecord(BigEndianReader a, long b) {
        a.Seek(b, SeekOrigin.Begin);

        return a.ReadUInt16() switch {
            1 => RecordTypeOne.Read(a),
            2 => RecordTypeTwo.Read(a),
            var ec => throw new InvalidRecordException($"{StringResources.GetString(1104341148)}{ec}{StringResources.GetString(1104341886)}")
        };
    }

    /// <summary>
    /// Offsets in c are relative to b, so b = 100 and c = [4, 20] reads records at 104 and 120.
    /// Results keep c's order, and an empty c gives an empty array.
    /// </summary>
    public static Record[] ReadRecords(BigEndianReader a, long b, ReadOnlySpan<ushort> c) {
        var n = new Record[c.Length];

        for (var p = 0; p < n.Length; p++)
            n[p] = ReadRecord(a, b + c[p]);

        return n;
    }
}
