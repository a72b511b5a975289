namespace GemBox.Pdf.Content.Text
{
	internal static class PdfFontDescriptorFlagsHelper
	{
		public static bool IsSymbolic(this PdfFontDescriptorFlags value) => (value & PdfFontDescriptorFlags.Symbolic) != 0;

		/// <summary>
		/// Clearing never removes the Symbolic bit: false only adds Nonsymbolic, so flags that
		/// already have Symbolic keep it.
		/// </summary>
		public static PdfFontDescriptorFlags SetSymbolic(this PdfFontDescriptorFlags flags, bool value) => value ? flags | PdfFontDescriptorFlags.Symbolic : flags | PdfFontDescriptorFlags.Nonsymbolic;

		public static bool Is(this PdfFontDescriptorFlags field, PdfFontDescriptorFlags value) => (field & value) == value;

		/// <summary>
		/// True only when the field has no bits outside value.
		/// </summary>
		public static bool IsNot(this PdfFontDescriptorFlags field, PdfFontDescriptorFlags value) => (field & ~value) == 0;
	}
}
