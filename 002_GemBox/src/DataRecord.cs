/*
 * A Box subtype that holds a value kind, a count and a read-only byte list on top of the base Box
 * state. Equality, hashing and the text form all cover those three fields plus whatever the base
 * contributes. ToString wraps AppendFields, which lets the base write its fields first and adds a
 * separator only when the base wrote something. Copy goes through the protected copy constructor,
 * which assigns the same list reference, so the original and the copy share one byte list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed partial class DataRecord : Box {
	private DataRecord(ResourceContext2 resourceIndirectReference, uint deviceIndependentBitsPerQuantity, ValueKind applyMetadata, uint reason, IReadOnlyList<byte> optOutIdListAsBytes) : base(resourceIndirectReference, deviceIndependentBitsPerQuantity) {
		bjar = applyMetadata; bjas = reason; bjat = optOutIdListAsBytes;
	}
	protected DataRecord(DataRecord map) : base((Box)map) { bjar = map.bjar; bjas = map.bjas; bjat = map.bjat; }

	[System.Runtime.CompilerServices.SpecialName]
	protected override Type GetRuntimeType() => typeof(DataRecord);

	public ValueKind GetKind() => bjar;
	public uint GetCount() => bjas;
	public IReadOnlyList<byte> GetData() => bjat;

	public override string ToString() {
		StringBuilder b = new(ResourceStrings.ResolveString(1898432589));

		b.Append(ResourceStrings.ResolveString(1898437097));
		// AppendFields here always returns true, so a space always comes before the closing brace.
		if (AppendFields(b)) b.Append(' ');
		b.Append('}');

		return b.ToString();
	}
	protected override bool AppendFields(StringBuilder builder) {
		if (base.AppendFields(builder)) builder.Append(ResourceStrings.ResolveString(1898437567));
		builder.Append(ResourceStrings.ResolveString(1898432633));
		builder.Append(GetKind().ToString());
		builder.Append(ResourceStrings.ResolveString(1898432618));
		builder.Append(GetCount().ToString());
		builder.Append(ResourceStrings.ResolveString(1898432666));
		// The StringBuilder.Append(object) overload is chosen, so this writes the list object's
		// ToString result and not the individual bytes.
		builder.Append(GetData());
		return true;
	}

	public static bool operator !=(DataRecord left, DataRecord right) => !(left == right);
	public static bool operator ==(DataRecord left, DataRecord right) => left is null ? right is null : left.Equals(right);
	/// <summary>
	/// The base hash is folded in first, then kind, count and list, each step multiplying by
	/// -1521134295. The list is hashed with its own GetHashCode.
	/// </summary>
	public override int GetHashCode() => (((base.GetHashCode() * -1521134295) + EqualityComparer<ValueKind>.Default.GetHashCode(bjar)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(bjas)) * -1521134295 + EqualityComparer<IReadOnlyList<byte>>.Default.GetHashCode(bjat);
	public override bool Equals(object obj) => Equals(obj as DataRecord);
	/// <summary>
	/// The Box overload is routed through the object overload, so a Box of any other runtime type
	/// compares unequal.
	/// </summary>
	public sealed override bool Equals(Box obj) => Equals((object)obj);
	public bool Equals(DataRecord other) => (object)this == other ? true : other is null ? false : base.Equals(other) && EqualityComparer<ValueKind>.Default.Equals(bjar, other.bjar) && EqualityComparer<uint>.Default.Equals(bjas, other.bjas) && EqualityComparer<IReadOnlyList<byte>>.Default.Equals(bjat, other.bjat);

	public override DataRecord Copy() => new(this);
}
