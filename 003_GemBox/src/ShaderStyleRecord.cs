/*
 * Record holding a label, six ints, four uint flag words, two byte arrays, values of types eod,
 * eza, Scope and fiy, and a styleInfo value that takes part in copying, hashing and equality but
 * isn't a constructor parameter. Construction is private. The protected copy constructor
 * duplicates every field, and GetHashCode and Equals walk the same eighteen fields in the same
 * order after the base record's part. ToString follows the pattern shared by the other records.
 */
using System.Numerics;

sealed partial class ShaderStyleRecord : RecordBase
{
	private ShaderStyleRecord(ObjectContext context, uint id, Label label, int valueA, int valueB, int valueC, int valueD, eod mode, int valueE, int valueF, eza kind, Scope scope, fiy format, uint flagsA, uint flagsB, uint flagsC, uint flagsD, byte[] dataA, byte[] dataB)
		: base(context, id)
	{
		this.label = label;
		this.valueA = valueA;
		this.valueB = valueB;
		this.valueC = valueC;
		this.valueD = valueD;
		this.mode = mode;
		this.valueE = valueE;
		this.valueF = valueF;
		this.kind = kind;
		this.scope = scope;
		this.format = format;
		this.flagsA = flagsA;
		this.flagsB = flagsB;
		this.flagsC = flagsC;
		this.flagsD = flagsD;
		this.dataA = dataA;
		this.dataB = dataB;
	}

	/// <summary>
	/// Copies field by field; dataA and dataB are array references, so the copy shares the same
	/// byte arrays with the original.
	/// </summary>
	protected ShaderStyleRecord(ShaderStyleRecord other)
		: base(other)
	{
		styleInfo = other.styleInfo;
		label = other.label;
		valueA = other.valueA;
		valueB = other.valueB;
		valueC = other.valueC;
		valueD = other.valueD;
		mode = other.mode;
		valueE = other.valueE;
		valueF = other.valueF;
		kind = other.kind;
		scope = other.scope;
		format = other.format;
		flagsA = other.flagsA;
		flagsB = other.flagsB;
		flagsC = other.flagsC;
		flagsD = other.flagsD;
		dataA = other.dataA;
		dataB = other.dataB;
	}

	public override string ToString()
	{
		// Opens with this type's ChunkNames text, then the shared second text; the builder is then
		// passed to __n293102afffbdc675c3b9acef, whose result decides whether a space precedes
		// '}'.
		global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder(ChunkNames.apnt(-1745421601));
		sb.Append(ChunkNames.apnt(-1745421379));

		if (__n293102afffbdc675c3b9acef(sb))
			sb.Append(' ');

		sb.Append('}');

		return sb.ToString();
	}

	public static bool operator !=(ShaderStyleRecord left, ShaderStyleRecord right)
	{
		return !(left == right);
	}

	public static bool operator ==(ShaderStyleRecord left, ShaderStyleRecord right)
	{
		// Returns true for the same instance or two nulls, false for a null left against a
		// non-null right, and otherwise the typed Equals.
		return (object)left == (object)right || ((object)left != null && left.Equals(right));
	}

	public override int GetHashCode()
	{
		unchecked
		{
			int hash = base.GetHashCode();

			// Each of the eighteen fields is folded in as hash × constant + field hash inside
			// unchecked, so overflow wraps; the field list must stay identical to the one in
			// Equals so that equal records hash equally.
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<iwg>.Default.GetHashCode(styleInfo);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<Label>.Default.GetHashCode(label);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(valueA);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(valueB);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(valueC);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(valueD);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<eod>.Default.GetHashCode(mode);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(valueE);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(valueF);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<eza>.Default.GetHashCode(kind);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<Scope>.Default.GetHashCode(scope);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<fiy>.Default.GetHashCode(format);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(flagsA);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(flagsB);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(flagsC);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(flagsD);
			// EqualityComparer<byte[]>.Default uses the array's reference hash, not its contents,
			// so two records with equal bytes in different arrays usually hash differently.
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<byte[]>.Default.GetHashCode(dataA);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<byte[]>.Default.GetHashCode(dataB);

			return hash;
		}
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as ShaderStyleRecord);
	}

	/// <summary>
	/// Sealed and routed through Equals(object), so a RecordBase comparison with another record
	/// type ends with the typed Equals receiving null.
	/// </summary>
	public sealed override bool Equals(RecordBase other)
	{
		return this.Equals((object)other);
	}

	public bool Equals(ShaderStyleRecord other)
	{
		if ((object)this == (object)other)
			return true;

		// The && chain stops at the first mismatch, base record first; dataA and dataB match only
		// when they are the same array instances, since default array equality is by reference.
		return base.Equals(other)
			&& global::System.Collections.Generic.EqualityComparer<iwg>.Default.Equals(styleInfo, other.styleInfo)
			&& global::System.Collections.Generic.EqualityComparer<Label>.Default.Equals(label, other.label)
			&& global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(valueA, other.valueA)
			&& global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(valueB, other.valueB)
			&& global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(valueC, other.valueC)
			&& global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(valueD, other.valueD)
			&& global::System.Collections.Generic.EqualityComparer<eod>.Default.Equals(mode, other.mode)
			&& global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(valueE, other.valueE)
			&& global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(valueF, other.valueF)
			&& global::System.Collections.Generic.EqualityComparer<eza>.Default.Equals(kind, other.kind)
			&& global::System.Collections.Generic.EqualityComparer<Scope>.Default.Equals(scope, other.scope)
			&& global::System.Collections.Generic.EqualityComparer<fiy>.Default.Equals(format, other.format)
			&& global::System.Collections.Generic.EqualityComparer<uint>.Default.Equals(flagsA, other.flagsA)
			&& global::System.Collections.Generic.EqualityComparer<uint>.Default.Equals(flagsB, other.flagsB)
			&& global::System.Collections.Generic.EqualityComparer<uint>.Default.Equals(flagsC, other.flagsC)
			&& global::System.Collections.Generic.EqualityComparer<uint>.Default.Equals(flagsD, other.flagsD)
			&& global::System.Collections.Generic.EqualityComparer<byte[]>.Default.Equals(dataA, other.dataA)
			&& global::System.Collections.Generic.EqualityComparer<byte[]>.Default.Equals(dataB, other.dataB);
	}
}
