/*
 * A Box subtype that holds an IntRect header, a uint count, a list of ShortPair points and a list
 * of PathPointType entries. These sit alongside the base Box state and feed the text form,
 * equality, hashing and copying. The count is stored separately from either list, and nothing here
 * checks that they agree. ToString brackets the output of AppendFields, and AppendFields lets the
 * base write first. Copy uses the protected copy constructor, which assigns the same list
 * references, so the lists are shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed partial class PathRecord : Box {
	private PathRecord(ResourceContext2 resourceIndirectReference, uint deviceIndependentBitsPerQuantity, IntRect functionIndirectReference, uint ranuofs, IReadOnlyList<ShortPair> ranu, IReadOnlyList<PathPointType> reason) : base(resourceIndirectReference, deviceIndependentBitsPerQuantity) {
		bjio = functionIndirectReference; bjip = ranuofs; bjiq = ranu; bjir = reason;
	}
	protected PathRecord(PathRecord map) : base((Box)map) { bjio = map.bjio; bjip = map.bjip; bjiq = map.bjiq; bjir = map.bjir; }

	[System.Runtime.CompilerServices.SpecialName]
	protected override Type GetRuntimeType() => typeof(PathRecord);

	public IntRect GetHeader() => bjio;
	public uint GetCount() => bjip;
	public IReadOnlyList<ShortPair> GetPoints() => bjiq;
	public IReadOnlyList<PathPointType> GetSegments() => bjir;

	public override string ToString() {
		StringBuilder b = new(ResourceStrings.ResolveString(1898435781));

		b.Append(ResourceStrings.ResolveString(1898437097));
		// A space is always appended, because AppendFields here always returns true.
		if (AppendFields(b)) b.Append(' ');
		b.Append('}');

		return b.ToString();
	}
	protected override bool AppendFields(StringBuilder builder) {
		// The separator is added only when the base type wrote fields.
		if (base.AppendFields(builder)) builder.Append(ResourceStrings.ResolveString(1898437567));
		builder.Append(ResourceStrings.ResolveString(1898438463));
		builder.Append(GetHeader().ToString());
		builder.Append(ResourceStrings.ResolveString(1898435664));
		builder.Append(GetCount().ToString());
		builder.Append(ResourceStrings.ResolveString(1898435649));
		// Both lists are appended as objects, so their ToString output appears and not their
		// elements.
		builder.Append(GetPoints());
		builder.Append(ResourceStrings.ResolveString(1898435802));
		builder.Append(GetSegments());
		return true;
	}

	public static bool operator !=(PathRecord left, PathRecord right) => !(left == right);
	public static bool operator ==(PathRecord left, PathRecord right) => left is null ? right is null : left.Equals(right);
	/// <summary>
	/// The hash folds in the same fields, in the same order, that Equals compares, multiplying by
	/// -1521134295 between steps.
	/// </summary>
	public override int GetHashCode() => ((((base.GetHashCode() * -1521134295) + EqualityComparer<IntRect>.Default.GetHashCode(bjio)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(bjip)) * -1521134295 + EqualityComparer<IReadOnlyList<ShortPair>>.Default.GetHashCode(bjiq)) * -1521134295 + EqualityComparer<IReadOnlyList<PathPointType>>.Default.GetHashCode(bjir);
	public override bool Equals(object obj) => Equals(obj as PathRecord);
	public sealed override bool Equals(Box obj) => Equals((object)obj);
	/// <summary>
	/// Same reference returns true and null returns false. Otherwise the base state and then every
	/// field must match, with each list compared by its own Equals.
	/// </summary>
	public bool Equals(PathRecord other) => (object)this == other ? true : other is null ? false : base.Equals(other) && EqualityComparer<IntRect>.Default.Equals(bjio, other.bjio) && EqualityComparer<uint>.Default.Equals(bjip, other.bjip) && EqualityComparer<IReadOnlyList<ShortPair>>.Default.Equals(bjiq, other.bjiq) && EqualityComparer<IReadOnlyList<PathPointType>>.Default.Equals(bjir, other.bjir);

	public override PathRecord Copy() => new(this);
}
