/// <summary>
/// Holds an EMF rectangle record with a single bounds field, which it can create, read, write, draw
/// as a path, print, compare and clone.
/// </summary>
internal sealed class EmfRectangleRecord : EmfRecord {

	private readonly RectL _bounds;

	private EmfRectangleRecord(EmfRecordType type, uint size, RectL bounds) : base(type, size) {
		_bounds = bounds;
	}

	protected EmfRectangleRecord(EmfRectangleRecord original) : base(original) {
		_bounds = original._bounds;
	}

	protected override System.Type GetRecordType() {
		return typeof(EmfRectangleRecord);
	}

	public RectL GetBounds() {
		return _bounds;
	}

	public static EmfRectangleRecord FromBounds(RectL bounds) {
		// Uses a fixed size of 24 whatever the bounds, whereas ReadRecord keeps the size the
		// caller read.
		return new EmfRectangleRecord(EmfRecordType.EMR_RECTANGLE, 24, bounds);
	}

	/// <summary>
	/// Reads only the bounds; the caller has already consumed the type and size and passes them in.
	/// </summary>
	public static EmfRectangleRecord ReadRecord(System.IO.Stream stream, EmfRecordType type, uint size) {
		RectL bounds = RectL.cdhm(stream);
		return new EmfRectangleRecord(type, size, bounds);
	}

	protected override void WriteFields(System.IO.Stream stream) {
		GetBounds().cdhn(stream);
	}

	public override void Draw(EmfRenderContext graphics) {

		// The path object from dcla is disposed once the bounds, cast to ClipRegion, have been
		// passed to it.
		using (var path = graphics.dcla()) {
			path.dcmo().__n8def8732e93f2d9765824219((ClipRegion)GetBounds(), true, true);
		}
	}

	public override string ToString() {

		System.Text.StringBuilder sb = new System.Text.StringBuilder(StringTable.GetLabel(-535618507));

		sb.Append(StringTable.GetLabel(-535621294));

		if (AppendFields(sb))
			sb.Append(' ');

		sb.Append('}');

		return sb.ToString();
	}

	protected override bool AppendFields(System.Text.StringBuilder stringBuilder) {

		if (base.AppendFields(stringBuilder))
			stringBuilder.Append(StringTable.GetLabel(-535621664));

		stringBuilder.Append(StringTable.GetLabel(-535619098));
		stringBuilder.Append(GetBounds().ToString());

		// Always true, so ToString puts a space before the closing brace.
		return true;
	}

	public static bool operator !=(EmfRectangleRecord left, EmfRectangleRecord right) {
		return !(left == right);
	}

	public static bool operator ==(EmfRectangleRecord left, EmfRectangleRecord right) {
		return ReferenceEquals(left, right) || (object)left != null && left.Equals(right);
	}

	public override int GetHashCode() {

		int hashCode = base.GetHashCode();

		hashCode *= -1521134295;
		// Same multiply-then-add mix as the other records, over the single field Equals compares.
		hashCode += System.Collections.Generic.EqualityComparer<RectL>.Default.GetHashCode(_bounds);

		return hashCode;
	}

	public override bool Equals(object obj) {
		return Equals(obj as EmfRectangleRecord);
	}

	/// <summary>
	/// Routes through the object overload so a record of another type reaches the typed Equals as
	/// null.
	/// </summary>
	public sealed override bool Equals(EmfRecord other) {
		return Equals((object)other);
	}

	public bool Equals(EmfRectangleRecord other) {

		return ReferenceEquals(this, other)
			|| base.Equals(other)
			&& System.Collections.Generic.EqualityComparer<RectL>.Default.Equals(_bounds, other._bounds);
	}

	public override EmfRecord Clone() {
		return new EmfRectangleRecord(this);
	}
}
