/*
 * Has tests whether every bit of value is set in field, and Set returns field with flags turned on
 * or off.
 */
namespace GemBox.Pdf.Annotations
{
	internal static class PdfAnnotationFlagsHelper
	{
		public static bool Has(this PdfAnnotationFlags field, PdfAnnotationFlags value)
		{
			return (field & value) == value;
		}

		public static PdfAnnotationFlags Set(this PdfAnnotationFlags field, PdfAnnotationFlags flags, bool value)
		{
			return value ? field | flags : field & ~flags;
		}
	}
}
