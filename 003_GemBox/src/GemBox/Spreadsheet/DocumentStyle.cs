/*
 * Groups font, border and fill styles into one chunk that can be cloned and written out.
 * CreateDefault fills all three parts. The parameterless constructor leaves them null, so Clone
 * and WriteTo need every part set first.
 */
namespace GemBox.Spreadsheet
{
	internal sealed class DocumentStyle : ChunkBase<DocumentStyle>
	{
		private static readonly Constraint<ushort>.EqualsConstraint versionConstraint = new(StringTable.GetLabel(-535150883), 16);
		private static readonly Constraint<uint>.EqualsConstraint reservedConstraint = new(StringTable.GetLabel(-535150832), 0);
		private DrawingStyle fontStyle;
		private BorderStyle4 borderStyle;
		private ItemListPacket fillStyle;

		public DocumentStyle() {
		}

		public DrawingStyle GetFontStyle() {
			return fontStyle;
		}

		public void SetFontStyle(DrawingStyle value) {
			fontStyle = value;
		}

		public BorderStyle4 GetBorderStyle() {
			return borderStyle;
		}

		public void SetBorderStyle(BorderStyle4 value) {
			borderStyle = value;
		}

		public ItemListPacket GetFillStyle() {
			return fillStyle;
		}

		public void SetFillStyle(ItemListPacket value) {
			fillStyle = value;
		}

		public static DocumentStyle CreateDefault() {
			DocumentStyle style = new();
			style.SetFontStyle(DrawingStyle.CreateDefault());
			style.SetBorderStyle(BorderStyle4.CreateDefault());
			style.SetFillStyle(ItemListPacket.Create());

			return style;
		}

		/// <summary>
		/// Deep copy: each part is cloned, so edits to the copy leave this instance unchanged.
		/// </summary>
		public override DocumentStyle Clone() {
			DocumentStyle style = new();

			style.SetFontStyle(GetFontStyle().Clone());
			style.SetBorderStyle(GetBorderStyle().Clone());
			style.SetFillStyle(GetFillStyle().Clone());

			return style;
		}

		/// <summary>
		/// Writes the parts in font, border, fill order, then the fixed version and reserved values
		/// held by the two constraints. This order fixes the layout of the written chunk.
		/// </summary>
		public override void WriteTo(BinaryStringWriter writer) {
			GetFontStyle().Serialize(writer);
			GetBorderStyle().WriteTo(writer);
			GetFillStyle().WriteTo(writer);

			writer.Write(versionConstraint.GetValue());
			writer.Write(reservedConstraint.GetValue());
		}
	}
}
