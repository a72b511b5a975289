/*
 * Record type over RecordBase3 that carries a scan code header, usage, info and time. GetParts
 * reads these back through the base accessors. Equality, hashing and copying build on RecordBase3,
 * with the copy made through the protected copy constructor.
 */
using System;
using System.IO;

internal sealed class PositionedItem : RecordBase3, global::System.IEquatable<PositionedItem>
{
	#region Constructors
	public PositionedItem(Header scanCode, ushort usage, uint info, uint time)
		: base(scanCode, usage, info, time)
	{
	}
	
	protected PositionedItem(PositionedItem source)
		: base(source)
	{
	}
	#endregion

	[global::System.Runtime.CompilerServices.SpecialName]
	protected override global::System.Type __n884cde6751b77c99f93d0610()
		=> typeof(PositionedItem);

	public static PositionedItem Create(Stream stream, Header scanCode, ushort usage, uint info, uint time) {
		return new PositionedItem(scanCode, usage, info, time);
	}

	public override void __nff746b11ce04fafd0e72961b(NodeVisitor2 visitor)
	{
		
	}

	/// <summary>
	/// The text starts from one resource string and appends a second. The base then appends its
	/// members, and a space goes before the closing brace only when the base reports that it wrote
	/// something.
	/// </summary>
	public override string ToString()
	{
		var sb = new global::System.Text.StringBuilder(ResourceStrings.GetString(-1865249798));
		
		sb.Append(ResourceStrings.GetString(-1865244562));
		
		if (base.__n50beac722ec7c316f738c403(sb))
			sb.Append(' ');

		sb.Append('}');

		return sb.ToString();
	}

	protected override bool __n50beac722ec7c316f738c403(global::System.Text.StringBuilder sb)
		=> base.__n50beac722ec7c316f738c403(sb);

	public static bool operator !=(PositionedItem lhs, PositionedItem rhs)
		=> !(lhs == rhs);
	/// <summary>
	/// The same reference, including two nulls, is equal. A null left side against a non-null right
	/// side is unequal; otherwise the typed Equals decides.
	/// </summary>
	public static bool operator ==(PositionedItem lhs, PositionedItem rhs) {
		if (ReferenceEquals(lhs, rhs))
			return true;

		return lhs is not null && lhs.Equals(rhs);
	}
	public override int GetHashCode()
		=> base.GetHashCode();
	public override bool Equals(object other)
		=> Equals(other as PositionedItem);
	/// <summary>
	/// Routes through the object overload. There, an argument that is not a PositionedItem becomes
	/// null after the as-cast and reaches base.Equals as null.
	/// </summary>
	public sealed override bool Equals(RecordBase3 other)
		=> Equals((object)other);
	public bool Equals(PositionedItem other)
		=> ReferenceEquals(this, other) || base.Equals((RecordBase3)other);

	public override RecordBase3 __n951b72fa8af08d16706ba8bb() {
		return new PositionedItem(this);
	}

	public void GetParts(out Header scanCode, out ushort usage, out uint info, out uint time) {
		scanCode = byut();
		usage = byuu();
		info = byuw();
		time = byuy();
	}
}
