namespace GemBox.Pdf.Content.Text
{
	internal static class PdfFontDescriptorFlagsHelper
	{
		public static bool IsSymbolic(this PdfFontDescriptorFlags value) => (value & PdfFontDescriptorFlags.Symbolic) != 0;

		/// <summary>
		/// Sets exactly one of Symbolic and Nonsymbolic and removes the other, so the two are
		/// never set together.
		/// </summary>
		public static PdfFontDescriptorFlags SetSymbolic(this PdfFontDescriptorFlags flags, bool value) => value ? (flags & ~PdfFontDescriptorFlags.Nonsymbolic) | PdfFontDescriptorFlags.Symbolic : (flags & ~PdfFontDescriptorFlags.Symbolic) | PdfFontDescriptorFlags.Nonsymbolic;

		public static bool Is(this PdfFontDescriptorFlags field, PdfFontDescriptorFlags value) => (field & value) == value;

		/// <summary>
		/// True only when the field has no bits outside value.
		/// </summary>
		public static bool IsNot(this PdfFontDescriptorFlags field, PdfFontDescriptorFlags value) => (field & ~value) == 0;
	}
}
