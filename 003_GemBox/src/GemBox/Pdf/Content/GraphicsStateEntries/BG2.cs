/*
 * Links the BG2 graphics-state entry to the device-dependent black generation of a content format.
 * It copies the state's value into a format provider and reads or writes that property as a raw
 * PDF object. Values are compared and hashed with the object's own Equals and GetHashCode.
 */
using System;

using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.GraphicsStateEntries
{
	internal sealed class BG2 : IPdfGraphicsStateEntryInfo
	{
		public PdfDictionaryEntryInfo EntryInfo
		{
			get { return PdfGraphicsState.BG2EntryInfo; }
		}

		public void SetFormatDataValue(IPdfContentFormatDataProvider provider, PdfGraphicsState state)
		{
			PdfFormatHelper.SetDeviceDependentBlackGeneration(provider, state.BG2, throwIfMissingMetadata: true);
		}

		public PdfBasicObject? GetFormatValue(PdfContentFormat format)
		{
			return format.DeviceDependent.BlackGeneration;
		}

		public void SetFormatValue(PdfContentFormat format, PdfBasicObject value)
		{
			format.DeviceDependent.BlackGeneration = value;
		}

		public bool Equals(PdfBasicObject? x, PdfBasicObject? y)
		{
			return x!.Equals(y);
		}

		public int GetHashCode(PdfBasicObject obj)
		{
			return obj.GetHashCode();
		}
	}
}
