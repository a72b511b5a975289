/*
 * Links the OPM graphics-state entry to the overprint mode of a content format. The integer is
 * wrapped in a PdfInteger for reading and unwrapped again for writing, and comparison and hashing
 * use the integer value alone.
 */
using System.Collections.Generic;

using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.GraphicsStateEntries
{
	internal sealed class OPM : IPdfGraphicsStateEntryInfo
	{
		public PdfDictionaryEntryInfo EntryInfo
		{
			get { return PdfGraphicsState.OPMEntryInfo; }
		}

		public void SetFormatDataValue(IPdfContentFormatDataProvider provider, PdfGraphicsState state)
		{
			// A state without an OPM value passes the default value of its type on to the
			// provider.
			PdfFormatHelper.SetDeviceDependentOverprintMode(provider, state.OPM.GetValueOrDefault(), throwIfMissingMetadata: true);
		}

		public PdfBasicObject GetFormatValue(PdfContentFormat format)
		{
			return PdfInteger.Create(format.DeviceDependent.OverprintMode);
		}

		public void SetFormatValue(PdfContentFormat format, PdfBasicObject value)
		{
			format.DeviceDependent.OverprintMode = ((PdfInteger)value).Value;
		}

		public bool Equals(PdfBasicObject? x, PdfBasicObject? y)
		{
			return ((PdfInteger)x!).Value == ((PdfInteger)y!).Value;
		}

		public int GetHashCode(PdfBasicObject obj)
		{
			// The mode itself serves as the hash, so equal modes always hash alike.
			return ((PdfInteger)obj).Value;
		}
	}
}
