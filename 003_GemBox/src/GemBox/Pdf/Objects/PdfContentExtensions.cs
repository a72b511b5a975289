/*
 * Extension helpers linking content formats to PDF objects. Graphics-state keys are resolved
 * through PdfFormatHelper.graphicsStateEntries, and the matched entry reads or writes the format.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Text;
using System;

namespace GemBox.Pdf.Objects
{
	internal static class PdfContentExtensions
	{
		public static bool TryGetValue(this PdfContentFormat format, PdfName key, out PdfBasicObject value)
		{
			if (format == null)
				throw new ArgumentNullException(nameof(format));

			if (key == null)
				throw new ArgumentNullException(nameof(key));

			if (PdfFormatHelper.graphicsStateEntries.TryGetValue(key, out var value2))
			{
				value = value2.GetFormatValue(format);
				return true;
			}

			// For an unknown key, the out value is the PDF null object rather than a C# null.
			value = PdfBasicObject.Null;
			return false;
		}

		public static bool SetValue(this PdfContentFormat format, PdfName key, PdfBasicObject value)
		{
			if (format == null)
				throw new ArgumentNullException(nameof(format));

			if (key == null)
				throw new ArgumentNullException(nameof(key));

			if (PdfFormatHelper.graphicsStateEntries.TryGetValue(key, out var value2))
			{
				value2.SetFormatValue(format, value);
				return true;
			}

			return false;
		}

		public static PdfBasicObject GetStringOrArray(this PdfEncodedContentString value)
		{
			// An array value is frozen deep read-only before it is returned, so callers cannot
			// change the content string through it.
			var valueBasic = value.ValueOrEmpty;

			if (valueBasic.ObjectType == PdfBasicObjectType.Array)
				((PdfArray)valueBasic).SetDeepReadOnly();

			return valueBasic;
		}

		/// <summary>
		/// Plain values are returned as they are; containers go through VerifyOrSetOrClone against
		/// the provider's document, and its result is returned.
		/// </summary>
		internal static PdfBasicObject CloneIfNeeded(PdfBasicObject value, IPdfDocumentProvider documentProvider)
		{
			if (value == null)
				throw new ArgumentNullException(nameof(value));

			if (value.IsValue)
				return value;

			PdfContentResource.VerifyOrSetOrClone((PdfBasicContainer)value, documentProvider.Document, false, out PdfBasicContainer newValue);
			return newValue;
		}
	}
}
