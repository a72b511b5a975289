internal static partial class StyleWrappers {
	private sealed partial class CharacterStyleWrapper : StyleWrappers.dul {
		/// <summary>
		/// Each wrapper here passes the optional template type to dul and keeps its style in a
		/// field of the exact style type: apuy, apuz or apva.
		/// </summary>
		public CharacterStyleWrapper(GemBox.Document.CharacterStyle style, global::System.Nullable<GemBox.Document.StyleTemplateType> templateType) : base(templateType) {
			apuy = style;
		}
	}

	private sealed partial class ParagraphStyleWrapper : StyleWrappers.dul {
		/// <summary>
		/// Same pattern as the character wrapper, for paragraph styles.
		/// </summary>
		public ParagraphStyleWrapper(GemBox.Document.ParagraphStyle style, global::System.Nullable<GemBox.Document.StyleTemplateType> templateType) : base(templateType) {
			apuz = style;
		}
	}

	private sealed partial class TableStyleWrapper : StyleWrappers.dul {
		/// <summary>
		/// Same pattern again, for table styles; the style is not null-checked.
		/// </summary>
		public TableStyleWrapper(GemBox.Document.Tables.TableStyle style, global::System.Nullable<GemBox.Document.StyleTemplateType> templateType) : base(templateType) {
			apva = style;
		}
	}
}
