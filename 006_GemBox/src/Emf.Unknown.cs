using External.Emf.Enums;
using System;
using System.IO;
using System.Text;

/// <summary>
/// Represents an EMF record whose GDI function is not supported.
/// </summary>
sealed class EmfRecord : EmfRecordBase
{
	#region Constructors

	EmfRecord(EmfRecordType type, uint size) : base(type, size)
	{
	}

	/// <summary>
	/// Used by Clone, so each clone is a new instance built from this record's state.
	/// </summary>
	protected EmfRecord(EmfRecord record) : base(record)
	{
	}
	#endregion

	#region Methods

	/// <inheritdoc/>
	protected override Type GetRecordType()
	{
		// Reports this concrete type rather than the base type.
		return typeof(EmfRecord);
	}

	/// <summary>
	/// Creates a <see cref="EmfRecord"/> with the given type and size.
	/// </summary>
	/// <param name="stream"><see cref="Stream"/> with EMF data.</param>
	/// <param name="type">EMF record type.</param>
	/// <param name="size">EMF record size.</param>
	/// <returns>An EMF record.</returns>
	public static EmfRecord Create(Stream stream, EmfRecordType type, uint size)
	{
		return new EmfRecord(type, size);
	}

	/// <inheritdoc/>
	public override void Accept(EmfVisitor visitor)
	{
		// No drawing is done for an unsupported record; the visitor's writer only ends its current
		// step, so processing continues past this record.
		visitor.GetWriter().End();
	}

	/// <inheritdoc/>
	public override string ToString()
	{
		StringBuilder builder = new StringBuilder("GemBox.Document.External.Emf.UnknownEmfRecord {");

		builder.Append(StringTable.GetString(-1629626462));
		// A space is added only when the base wrote fields, so the closing brace is separated from
		// them but not from an empty body.
		if (AppendFields(builder))
			builder.Append(' ');

		builder.Append('}');
		return builder.ToString();
	}

	/// <inheritdoc/>
	protected override bool AppendFields(StringBuilder builder) => base.AppendFields(builder);

	#endregion

	#region Operators

	/// <inheritdoc/>
	public static bool operator !=(EmfRecord? record1, EmfRecord? record2) => !(record1 == record2);

	/// <inheritdoc/>
	public static bool operator ==(EmfRecord? record1, EmfRecord? record2) => ReferenceEquals(record1, record2) || (record1?.Equals(record2) ?? false);

	#endregion

	#region IEquatable Members

	/// <inheritdoc/>
	public override int GetHashCode() => base.GetHashCode();

	/// <inheritdoc/>
	public override bool Equals(object? obj) => Equals(obj as EmfRecord);

	/// <inheritdoc/>
	public sealed override bool Equals(EmfRecordBase? other) => Equals((object?)other);

	/// <inheritdoc/>
	public bool Equals(EmfRecord? other)
	{
		// Identity short-circuits first; otherwise comparison is left entirely to the base class,
		// since this type adds no fields of its own.
		return ReferenceEquals(this, other) || base.Equals(other);
	}

	/// <inheritdoc/>
	public override EmfRecordBase Clone() => new EmfRecord(this);

	#endregion
}
