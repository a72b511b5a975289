/// <summary>
/// Holds one EMF extended text-output record: bounds, graphics mode, two scale factors and a text
/// object, which it can serialize, render, print, compare and clone. CreateExtTextOut builds the
/// record with zero bounds, GM_COMPATIBLE mode and zero scales, and sizes it as the fixed-field
/// byte count plus what the text object reports. WriteFields emits the fields after the header in
/// the same order GetFixedFieldsSize counts them, then hands the stream to the text object. Draw
/// shapes the string through the render context, shifts it from the context's text-align flags,
/// corrects each glyph advance to the record's advance array, and rotates around the reference
/// point when the context reports an angle.
/// </summary>
internal sealed class EmfExtTextOutRecord : EmfRecord {

	private readonly RectL _bounds;
	private readonly ComplianceMode _graphicsMode;
	private readonly float _exScale;
	private readonly float _eyScale;
	private readonly EmrText _text;

	/// <summary>
	/// Only CreateExtTextOut and the copy constructor reach this, so every record built in this
	/// class carries the EMR_EXTTEXTOUTW type.
	/// </summary>
	private EmfExtTextOutRecord(EmfRecordType type, uint size, RectL bounds, ComplianceMode graphicsMode, float exScale, float eyScale, EmrText text) : base(type, size) {
		_bounds = bounds;
		_graphicsMode = graphicsMode;
		_exScale = exScale;
		_eyScale = eyScale;
		_text = text;
	}

	/// <summary>
	/// Used by Clone; each field is assigned straight from the original.
	/// </summary>
	protected EmfExtTextOutRecord(EmfExtTextOutRecord original) : base(original) {
		_bounds = original._bounds;
		_graphicsMode = original._graphicsMode;
		_exScale = original._exScale;
		_eyScale = original._eyScale;
		_text = original._text;
	}

	protected override System.Type GetRecordType() {
		return typeof(EmfExtTextOutRecord);
	}

	public RectL GetBounds() {
		return _bounds;
	}

	public ComplianceMode GetGraphicsMode() {
		return _graphicsMode;
	}

	public float GetExScale() {
		return _exScale;
	}

	public float GetEyScale() {
		return _eyScale;
	}

	public EmrText GetText() {
		return _text;
	}

	private static int GetFixedFieldsSize() {
		// Sums the record type, the size, the bounds, the mode and both scale floats. The total is
		// handed to EmrText.xxf and is also the base of the record size, so adding or reordering a
		// fixed field changes both.
		return System.Runtime.CompilerServices.Unsafe.SizeOf<EmfRecordType>() + System.Runtime.CompilerServices.Unsafe.SizeOf<uint>() + System.Runtime.CompilerServices.Unsafe.SizeOf<RectL>() + System.Runtime.CompilerServices.Unsafe.SizeOf<ComplianceMode>() + System.Runtime.CompilerServices.Unsafe.SizeOf<float>() + System.Runtime.CompilerServices.Unsafe.SizeOf<float>();
	}

	public static EmfExtTextOutRecord CreateExtTextOut(string text, awa position, hec options, uint[] advanceX) {

		int size = GetFixedFieldsSize();

		EmrText textObject = EmrText.xxf(text, position, EmfRecordType.EMR_EXTTEXTOUTW, size, options, advanceX);

		// Total size is the fixed part plus whatever the text object returns from xxe for this
		// record type, narrowed to uint below.
		long recordSize = size + textObject.xxe(EmfRecordType.EMR_EXTTEXTOUTW);

		return new EmfExtTextOutRecord(EmfRecordType.EMR_EXTTEXTOUTW, (uint)recordSize, RectL.cdhl(0, 0, 0, 0), ComplianceMode.GM_COMPATIBLE, 0, 0, textObject);
	}

	protected override void WriteFields(System.IO.Stream stream) {
		// Write order must match the field order summed in GetFixedFieldsSize, or the size handed
		// to the text object no longer matches the bytes written.
		GetBounds().cdhn(stream);
		StreamExtensions.yzu(stream, GetGraphicsMode());
		StreamExtensions.WriteSingleLE(stream, GetExScale());
		StreamExtensions.WriteSingleLE(stream, GetEyScale());
		GetText().xxh(stream, EmfRecordType.EMR_EXTTEXTOUTW);
	}

	public override void Draw(EmfRenderContext graphics) {

		string text = GetText().xwz();

		// Empty or whitespace-only text draws nothing and skips building a glyph run.
		if (string.IsNullOrWhiteSpace(text))
			return;

		double horizontalShift = 0;
		double verticalShift = 0;

		int i;

		// Get proper options for fonts.

		TextDirection4 textOptions = (graphics.dcki() & TextAlignFlags.TA_RTLREADING) != 0
			? TextDirection4.BidiCharacterReading
			: TextDirection4.Default;

		FontHandle textFormat = graphics.dckg();
		GlyphRun3 textRun = graphics.dcjx().ceby(text, textFormat, graphics.dckc(), textOptions, Account.bsbb());

		// Calculate dy shift.

		double height;
		// ceap returns dy and gives the full height through its out parameter; descent is what
		// remains, e.g. height 12 and dy 9 give descent 3.
		double dy = textRun.Owner.oxl().ceap(graphics.dckw().deml, out height);
		double descent = height - dy;

		// TA_BASELINE is tested first and leaves the y shift at 0, TA_BOTTOM shifts by the descent
		// (3 in the example above), and any other alignment shifts by the full height (12).
		if ((graphics.dcki() & TextAlignFlags.TA_BASELINE) == TextAlignFlags.TA_BASELINE)
			verticalShift = 0;
		else if ((graphics.dcki() & TextAlignFlags.TA_BOTTOM) == TextAlignFlags.TA_BOTTOM)
			verticalShift = descent;
		else
			verticalShift = height;

		// Calculate dx shift.

		double? width = null;

		// Width is measured lazily through ??=, so GetWidth runs at most once even when RTL and
		// centre or right alignment both apply; e.g. width 40 with RTL and centre gives +40 - 20 =
		// +20.
		if ((graphics.dcki() & TextAlignFlags.TA_RTLREADING) == TextAlignFlags.TA_RTLREADING)
			horizontalShift += width ??= textRun.GetWidth();

		if ((graphics.dcki() & TextAlignFlags.TA_CENTER) == TextAlignFlags.TA_CENTER)
			horizontalShift -= (width ??= textRun.GetWidth()) / 2;
		else if ((graphics.dcki() & TextAlignFlags.TA_RIGHT) == TextAlignFlags.TA_RIGHT)
			horizontalShift -= width ??= textRun.GetWidth();

		// Converts the glyph run's offsets into the same units as the record's advance array.
		double pixelsPerWorldUnit = graphics.dckg().ceam();

		// Each glyph i is moved by the gap between the stored advance and the shaped one; e.g.
		// stored 10, shaped 3 at 2 per unit gives 10 - 6 = 4.
		for (i = 0; i < GetText().xxa().Length; i++) {

			var advance = textRun.GetOffsetIndices();
			double dxSource = advance[i] * pixelsPerWorldUnit;

			uint dxTarget = GetText().xxa()[i];

			textRun.bxew(i, 1, dxTarget - dxSource);
		}

		var reference = GetText().xwt();

		// Apply angle of the text using the whole 0-360 spectrum.

		var angle = graphics.dclt(GetGraphicsMode());

		// The transform is pushed only for a non-zero angle and popped after drawing, keeping the
		// stack balanced.
		if (angle != 0) {

			graphics.dckw().Push();
			// Rotates by (360 - angle) degrees turned into radians around the reference point;
			// e.g. angle 90 gives 270 degrees, 1.5π.
			graphics.dckw().PrependTransform(System.Numerics.Matrix3x2.CreateRotation(((360 - angle) / 180) * (float)System.Math.PI, (System.Numerics.Vector2)reference));
		}

		// Final position is the reference point plus the alignment shifts worked out above.
		var position = new System.Numerics.Vector2((float)(reference.xtg() + horizontalShift), (float)(reference.xth() + verticalShift));

		graphics.dckw().DrawGlyphRun(textRun, position);

		if (angle != 0)
			graphics.dckw().Pop();
	}

	public override string ToString() {

		System.Text.StringBuilder sb = new System.Text.StringBuilder(StringTable.GetLabel(-535619575));

		sb.Append(StringTable.GetLabel(-535621294));

		if (AppendFields(sb))
			sb.Append(' ');

		sb.Append('}');

		return sb.ToString();
	}

	protected override bool AppendFields(System.Text.StringBuilder stringBuilder) {

		// A separator is added only when the base class wrote something first.
		if (base.AppendFields(stringBuilder))
			stringBuilder.Append(StringTable.GetLabel(-535621664));

		stringBuilder.Append(StringTable.GetLabel(-535621536));
		stringBuilder.Append(GetBounds().ToString());

		stringBuilder.Append(StringTable.GetLabel(-535619418));
		stringBuilder.Append(GetGraphicsMode().ToString());

		stringBuilder.Append(StringTable.GetLabel(-535619377));
		stringBuilder.Append(GetExScale().ToString());

		stringBuilder.Append(StringTable.GetLabel(-535619342));
		stringBuilder.Append(GetEyScale().ToString());

		stringBuilder.Append(StringTable.GetLabel(-535619522));
		stringBuilder.Append(GetText());

		// Always true, so ToString puts a space before the closing brace.
		return true;
	}

	public static bool operator !=(EmfExtTextOutRecord left, EmfExtTextOutRecord right) {
		return !(left == right);
	}

	public static bool operator ==(EmfExtTextOutRecord left, EmfExtTextOutRecord right) {
		// True when both are the same reference (including both null), otherwise left must be
		// non-null and Equals decides.
		return ReferenceEquals(left, right) || (object)left != null && left.Equals(right);
	}

	public override int GetHashCode() {

		// Each field's hash is mixed in by multiply-then-add, covering the same fields Equals
		// compares, so equal records hash alike.
		int hashCode = base.GetHashCode();

		hashCode *= -1521134295;
		hashCode += System.Collections.Generic.EqualityComparer<RectL>.Default.GetHashCode(_bounds);

		hashCode *= -1521134295;
		hashCode += System.Collections.Generic.EqualityComparer<ComplianceMode>.Default.GetHashCode(_graphicsMode);

		hashCode *= -1521134295;
		hashCode += System.Collections.Generic.EqualityComparer<float>.Default.GetHashCode(_exScale);

		hashCode *= -1521134295;
		hashCode += System.Collections.Generic.EqualityComparer<float>.Default.GetHashCode(_eyScale);

		hashCode *= -1521134295;
		hashCode += System.Collections.Generic.EqualityComparer<EmrText>.Default.GetHashCode(_text);

		return hashCode;
	}

	public override bool Equals(object obj) {
		return Equals(obj as EmfExtTextOutRecord);
	}

	/// <summary>
	/// Routes through the object overload, whose as-cast turns a record of another type into null
	/// before the typed comparison.
	/// </summary>
	public sealed override bool Equals(EmfRecord other) {
		return Equals((object)other);
	}

	public bool Equals(EmfExtTextOutRecord other) {

		// After base.Equals, all five fields must match through their default comparers.
		return ReferenceEquals(this, other)
			|| base.Equals(other)
			&& System.Collections.Generic.EqualityComparer<RectL>.Default.Equals(_bounds, other._bounds)
			&& System.Collections.Generic.EqualityComparer<ComplianceMode>.Default.Equals(_graphicsMode, other._graphicsMode)
			&& System.Collections.Generic.EqualityComparer<float>.Default.Equals(_exScale, other._exScale)
			&& System.Collections.Generic.EqualityComparer<float>.Default.Equals(_eyScale, other._eyScale)
			&& System.Collections.Generic.EqualityComparer<EmrText>.Default.Equals(_text, other._text);
	}

	public override EmfRecord Clone() {
		return new EmfExtTextOutRecord(this);
	}
}
