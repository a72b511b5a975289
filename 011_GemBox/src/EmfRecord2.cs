/*
 * Models an EMF record that holds only the type and size kept by its base class. Construction
 * ignores the stream. Equality, hashing, field text and cloning all defer to the base class, and
 * the typed overloads funnel into one comparison.
 */
using External.Emf.Enums;
using System.IO;
using System.Text;

internal sealed class EmfRecord2 : EmfRecordBase
{
	private EmfRecord2(EmfRecordType type, uint size) : base(type, size)
	{ }

	protected EmfRecord2(EmfRecord2 other) : base(other)
	{ }

	protected override System.Type GetRuntimeType() => typeof(EmfRecord2);
	/// <summary>
	/// The stream is never read, so a reader can pass any position.
	/// </summary>
	public static EmfRecord2 Create(Stream stream, EmfRecordType type, uint size) => new EmfRecord2(type, size);

	public override void Accept(RecordVisitor writer)
	{
		writer.abrg().__n045664554697aff14e06f863();
	}

	public override string ToString()
	{
		var stringBuilder = new StringBuilder(Strings.ankn(1033592232));
		stringBuilder.Append(Strings.ankn(1033596021));

		// A space goes before the closing brace only when the base class wrote field text.
		if (AppendFields(stringBuilder))
			stringBuilder.Append(' ');

		stringBuilder.Append('}');

		return stringBuilder.ToString();
	}

	protected override bool AppendFields(StringBuilder stringBuilder)
		=> base.AppendFields(stringBuilder);

	public static bool operator !=(EmfRecord2 left, EmfRecord2 right) => !(left == right);
	/// <summary>
	/// Two nulls compare equal, and a null left side with a non-null right side gives false without
	/// calling Equals.
	/// </summary>
	public static bool operator ==(EmfRecord2 left, EmfRecord2 right)
		=> ReferenceEquals(left, right) || !ReferenceEquals(left, null) && left.Equals(right);

	public override int GetHashCode() => base.GetHashCode();
	public override bool Equals(object obj) => Equals(obj as EmfRecord2);
	/// <summary>
	/// Any base-typed comparison goes through the object overload, so a record of another type
	/// reaches the typed Equals as null.
	/// </summary>
	public sealed override bool Equals(EmfRecordBase other) => Equals((object)other);
	public bool Equals(EmfRecord2 other) => ReferenceEquals(this, other) || base.Equals(other);

	public override EmfRecordBase Clone() => new EmfRecord2(this);
}
