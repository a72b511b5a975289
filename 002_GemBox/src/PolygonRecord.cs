/*
 * A Box subtype read from a stream as an IntRect header, a uint count and that many ShortPair
 * points. Read8 parses it. The drawing override hands the points, converted to Vector2, to the
 * path returned by the GraphicsStateTracker. Text form, equality, hashing and copying cover the
 * header, count and points along with the base Box state, and copies share the point array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;

internal sealed partial class PolygonRecord : Box {
	private PolygonRecord(ResourceContext2 resourceIndirectReference, uint deviceIndependentBitsPerQuantity, IntRect functionIndirectReference, uint ranuofs, IReadOnlyList<ShortPair> ranu) : base(resourceIndirectReference, deviceIndependentBitsPerQuantity) {
		bjix = functionIndirectReference; bjiy = ranuofs; bjiz = ranu;
	}
	protected PolygonRecord(PolygonRecord map) : base((Box)map) { bjix = map.bjix; bjiy = map.bjiy; bjiz = map.bjiz; }

	[System.Runtime.CompilerServices.SpecialName]
	protected override Type GetRuntimeType() => typeof(PolygonRecord);

	public IntRect GetHeader() => bjix;
	public uint GetCount() => bjiy;
	public IReadOnlyList<ShortPair> GetPoints() => bjiz;

	public static PolygonRecord Read8(Stream dataStream, ResourceContext2 selfReference, uint selfReferenceVerificationCode) {
		var functionIndirectReference = IntRect.Read(dataStream);
		var encodeCount = StreamExtensions5.ReadUInt32(dataStream);
		// The list is presized only for seekable streams. Otherwise capacity starts at 0 and the
		// list grows as points are read.
		var encode = new List<ShortPair>(GetPointCapacity(dataStream, encodeCount));
		for (uint i = 0; i < encodeCount; i++) encode.Add(ShortPair.Read(dataStream));
		// The points are stored as a fixed array produced by ToArray.
		return new PolygonRecord(selfReference, selfReferenceVerificationCode, functionIndirectReference, encodeCount, encode.ToArray());
	}

	/// <summary>
	/// Returns 0 when the stream cannot seek. Otherwise it rejects a count larger than the bytes
	/// that remain: with 10 bytes left and a count of 20, it throws InvalidDataException before any
	/// list is allocated.
	/// </summary>
	private static int GetPointCapacity(Stream dataStream, uint encodeCount) {
		if (!dataStream.CanSeek) return 0;
		long remaining = dataStream.Length - dataStream.Position;
		if (encodeCount > remaining) throw new InvalidDataException();
		return (int)encodeCount;
	}

	public override void __nea8dcac322bcebc51ac1b747(GraphicsStateTracker context) {
		// A record with no points draws nothing.
		if (GetPoints().Count == 0) return;
		// The stored count, cast to int, is passed as well as the point sequence, rather than the
		// list's own Count.
		context.GetPathAtPoint().__n5222c61e64b32378f7fffd8a(GetPoints().Select((ShortPair b) => (Vector2)b), (int)GetCount(), true, false);
	}
	public override string ToString() {
		StringBuilder b = new(ResourceStrings.ResolveString(1898435712));

		b.Append(ResourceStrings.ResolveString(1898437097));
		if (AppendFields(b)) b.Append(' ');
		b.Append('}');

		return b.ToString();
	}
	protected override bool AppendFields(StringBuilder builder) {
		if (base.AppendFields(builder)) builder.Append(ResourceStrings.ResolveString(1898437567));
		builder.Append(ResourceStrings.ResolveString(1898438463));
		builder.Append(GetHeader().ToString());
		builder.Append(ResourceStrings.ResolveString(1898435664));
		builder.Append(GetCount().ToString());
		builder.Append(ResourceStrings.ResolveString(1898435649));
		// The point list is appended as an object, so its ToString output appears and not the
		// individual points.
		builder.Append(GetPoints());
		return true;
	}

	public static bool operator !=(PolygonRecord left, PolygonRecord right) => !(left == right);
	public static bool operator ==(PolygonRecord left, PolygonRecord right) => left is null ? right is null : left.Equals(right);
	public override int GetHashCode() => ((((base.GetHashCode() * -1521134295) + EqualityComparer<IntRect>.Default.GetHashCode(bjix)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(bjiy)) * -1521134295 + EqualityComparer<IReadOnlyList<ShortPair>>.Default.GetHashCode(bjiz));
	public override bool Equals(object obj) => Equals(obj as PolygonRecord);
	public sealed override bool Equals(Box obj) => Equals((object)obj);
	/// <summary>
	/// Same reference returns true and null returns false. Otherwise the base state, header, count
	/// and point list must all match, with the list compared by its own Equals.
	/// </summary>
	public bool Equals(PolygonRecord other) => (object)this == other ? true : other is null ? false : base.Equals(other) && EqualityComparer<IntRect>.Default.Equals(bjix, other.bjix) && EqualityComparer<uint>.Default.Equals(bjiy, other.bjiy) && EqualityComparer<IReadOnlyList<ShortPair>>.Default.Equals(bjiz, other.bjiz);

	public override PolygonRecord Copy() => new(this);
}
