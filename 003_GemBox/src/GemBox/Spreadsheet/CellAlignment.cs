/*
 * Holds a cell's text alignment as seven nullable settings, where null means the setting is not
 * given. Setters go through SetField. Equality, hashing and Copy2 all use the same seven values,
 * so two instances with equal settings are interchangeable. Rotation is kept as one stored number
 * that also encodes stacked text, and the degree and stacked accessors translate to and from that
 * number.
 */
using System.Diagnostics;

namespace GemBox.Spreadsheet
{
	internal sealed class CellAlignment : EquatableBase<CellAlignment>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private HorizontalAlignmentStyle? horizontalAlignment;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private VerticalAlignmentStyle? verticalAlignment;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int? rotation;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int? indent;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? wrapText;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? shrinkToFit;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TextDirection? textDirection;

		public CellAlignment() {
		}

		/// <summary>
		/// Copy constructor behind Copy2. Every field is a nullable value type, so the copy shares
		/// no state with its source.
		/// </summary>
		private CellAlignment(CellAlignment other) {
			horizontalAlignment = other.horizontalAlignment;
			verticalAlignment = other.verticalAlignment;
			rotation = other.rotation;
			indent = other.indent;
			wrapText = other.wrapText;
			shrinkToFit = other.shrinkToFit;
			textDirection = other.textDirection;
		}

		public HorizontalAlignmentStyle? GetHorizontalAlignment() {
			return horizontalAlignment;
		}

		public void SetHorizontalAlignment(HorizontalAlignmentStyle? value) {
			this.SetField(ref horizontalAlignment, value);
		}

		public VerticalAlignmentStyle? GetVerticalAlignment() {
			return verticalAlignment;
		}

		public void SetVerticalAlignment(VerticalAlignmentStyle? value) {
			this.SetField(ref verticalAlignment, value);
		}

		public int? GetRotation() {
			return rotation;
		}

		public void SetRotation(int? value) {
			this.SetField(ref rotation, value);
		}

		public int? GetIndent() {
			return indent;
		}

		public void SetIndent(int? value) {
			this.SetField(ref indent, value);
		}

		public bool? GetWrapText() {
			return wrapText;
		}

		public void SetWrapText(bool? value) {
			this.SetField(ref wrapText, value);
		}

		public bool? GetShrinkToFit() {
			return shrinkToFit;
		}

		public void SetShrinkToFit(bool? value) {
			this.SetField(ref shrinkToFit, value);
		}

		/// <summary>
		/// Maps the stored number back to signed degrees. Values 0 to 90 come back unchanged, and
		/// 91 to 180 become negative (120 gives 90 - 120 = -30). Unset, 255 (stacked) and any other
		/// value, such as 200, give null.
		/// </summary>
		public int? GetRotationDegrees() {
			if (!rotation.HasValue)
				return null;

			var v = rotation.Value;
			if (v == 255)
				return null;

			return v is >= 0 and <= 90 ? v :
				v is > 90 and <= 180 ? 90 - v : null;
		}

		/// <summary>
		/// Inverse of GetRotationDegrees. Values 0 to 90 are stored as they are, and -1 to -90 are
		/// stored as 90 - v, so -30 becomes 120. Null, or anything outside -90 to 90, clears the
		/// rotation.
		/// </summary>
		public void SetRotationDegrees(int? degrees) {
			if (!degrees.HasValue) {
				SetRotation(null);
				return;
			}

			var v = degrees.Value;
			if (v is >= 0 and <= 90) {
				SetRotation(v);
			} else if (v is < 0 and >= -90) {
				SetRotation((90 - v));
			} else {
				SetRotation(null);
			}
		}

		/// <summary>
		/// Returns null while rotation is unset; otherwise true only for the stored value 255 that
		/// SetStacked writes.
		/// </summary>
		public bool? IsStacked() {
			if (!rotation.HasValue)
				return null;

			return rotation.GetValueOrDefault() == 255;
		}

		/// <summary>
		/// Stacking shares the rotation field. True writes 255, false writes 0 and so also discards
		/// any degree rotation, and null clears the field.
		/// </summary>
		public void SetStacked(bool? value) {
			SetRotation(!value.HasValue ? null : value.GetValueOrDefault() ? 255 : 0);
		}

		public TextDirection? GetTextDirection() {
			return textDirection;
		}

		public void SetTextDirection(TextDirection? value) {
			this.SetField(ref textDirection, value);
		}

		public override CellAlignment Copy2() {
			return new CellAlignment(this);
		}

		protected override bool EqualsCore(CellAlignment other) {
			return horizontalAlignment == other.horizontalAlignment &&
				verticalAlignment == other.verticalAlignment &&
				rotation == other.rotation &&
				indent == other.indent &&
				wrapText == other.wrapText &&
				shrinkToFit == other.shrinkToFit &&
				textDirection == other.textDirection;
		}

		/// <summary>
		/// Hashes exactly the fields that EqualsCore compares, so equal instances always get equal
		/// hash codes.
		/// </summary>
		protected override void PopulateHashState(ref HashBuilder builder) {
			builder.Add(horizontalAlignment.GetHashCode());
			builder.Add(verticalAlignment.GetHashCode());
			builder.Add(rotation.GetHashCode());
			builder.Add(indent.GetHashCode());
			builder.Add(wrapText.GetHashCode());
			builder.Add(shrinkToFit.GetHashCode());
			builder.Add(textDirection.GetHashCode());
		}

		public override string ToString() {
			return EqualityHelpers.FormatPairs(new object[] { StringTable.GetLabel(-535163884), horizontalAlignment, StringTable.GetLabel(-535163675), verticalAlignment, StringTable.GetLabel(-535162975), rotation, StringTable.GetLabel(-535512494), indent, StringTable.GetLabel(-535163814), wrapText, StringTable.GetLabel(-535163864), shrinkToFit, StringTable.GetLabel(-535162924), textDirection });
		}
	}
}
