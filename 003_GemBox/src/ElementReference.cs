/*
 * EMF record type that does nothing when visited and adds no fields, so its details, equality and
 * hash all come from EmfRecord. ToString places the base details between two table labels and a
 * closing brace. Equals(EmfRecord) routes through Equals(object), which turns any record that is
 * not an ElementReference into null before the typed overload runs.
 */
using System;
using System.Text;

internal sealed class ElementReference : EmfRecord, IEquatable<ElementReference> {
	public ElementReference(EmfRecordType type, uint size) : base(type, size) { }
	protected ElementReference(ElementReference other) : base(other) { }

	protected override Type GetSelfType() => typeof(ElementReference);

	public override void Visit(EmfRenderContext context) { }

	public override string ToString() {
		var builder = new StringBuilder(StringTable.GetLabel(-535616636));
		builder.Append(StringTable.GetLabel(-535621294));
		// A space goes before the brace only when AppendDetails returns true.
		if (AppendDetails(builder)) {
			builder.Append(' ');
		}
		builder.Append('}');
		return builder.ToString();
	}

	protected override bool AppendDetails(StringBuilder builder) => base.AppendDetails(builder);

	public static bool operator !=(ElementReference left, ElementReference right) => !(left == right);

	/// <summary>
	/// Reference equality is checked first, so two nulls compare equal, and a null left side with a
	/// non-null right returns false without calling Equals.
	/// </summary>
	public static bool operator ==(ElementReference left, ElementReference right) => (object)left == (object)right || ((object)left != null && left.Equals(right));

	public override int GetHashCode() => base.GetHashCode();

	public override bool Equals(object obj) => Equals(obj as ElementReference);

	public sealed override bool Equals(EmfRecord other) => Equals((object)other);

	public bool Equals(ElementReference other) => (object)this == (object)other || base.Equals((EmfRecord)other);

	public override EmfRecord Clone() => new ElementReference(this);

	public void Deconstruct(out EmfRecordType type, out uint size) {
		type = amjp();
		size = amjq();
	}
}
