/*
 * Static accessors read and write two optional array entries of a PDF dictionary, each described
 * by a PdfEntryDescriptor with PDF 1.0 as its version. It also gives derived classes comparers
 * that order PDF integers by value and PDF strings byte by byte.
 */
using System.Collections.Generic;
using GemBox.Pdf;

internal abstract class PdfArrayAccess
{
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor PrimaryEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898149285), PdfObjectType2.Array, 97, PdfVersion.PDF_1_0, PdfRequirement.Optional);

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor SecondaryEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898104918), PdfObjectType2.Array, 97, PdfVersion.PDF_1_0, PdfRequirement.Optional);

	internal static GemBox.Pdf.Objects.PdfArray? GetPrimaryArray(GemBox.Pdf.Objects.PdfDictionary a)
	{
		// The explicit cast throws InvalidCastException when the entry holds an object of another
		// type; a missing entry yields null.
		return (GemBox.Pdf.Objects.PdfArray?)(object?)a.GetEntry(PrimaryEntry);
	}

	internal static void SetPrimaryArray(GemBox.Pdf.Objects.PdfDictionary a, GemBox.Pdf.Objects.PdfArray? b)
	{
		// A non-null array is stored as a direct object via ToDirect(false); null is passed to
		// SetEntry as is.
		a.SetEntry(PrimaryEntry, b?.ToDirect(false));
	}

	internal static GemBox.Pdf.Objects.PdfArray? GetSecondaryArray(GemBox.Pdf.Objects.PdfDictionary a)
	{
		return (GemBox.Pdf.Objects.PdfArray?)(object?)a.GetEntry(SecondaryEntry);
	}

	internal static void SetSecondaryArray(GemBox.Pdf.Objects.PdfDictionary a, GemBox.Pdf.Objects.PdfArray? b)
	{
		a.SetEntry(SecondaryEntry, b?.ToDirect(false));
	}

	private protected sealed class PdfIntegerComparer : IComparer<GemBox.Pdf.Objects.PdfInteger>
	{
		public int Compare(GemBox.Pdf.Objects.PdfInteger a, GemBox.Pdf.Objects.PdfInteger b)
		{
			// The sign of the difference gives the order: 3 against 5 yields -2, so 3 sorts first.
			return a.Value - b.Value;
		}
	}

	private protected sealed class PdfStringComparer : IComparer<GemBox.Pdf.Objects.PdfString>
	{
		public int Compare(GemBox.Pdf.Objects.PdfString a, GemBox.Pdf.Objects.PdfString b)
		{
			int num = 0;
			ByteSegment first = a.GetBytes();
			ByteSegment second = b.GetBytes();
			int i = 0;
			// Compares bytes over the shorter length; the first byte that differs decides the
			// result.
			for (int num2 = global::System.Math.Min(first.GetCount(), second.GetCount()); i < num2; i++)
			{
				num = first[i] - second[i];
				if (num != 0)
				{
					break;
				}
			}
			if (num == 0)
			{
				// When the common prefix matches, the shorter string sorts first; for example,
				// "ab" against "abc" gives 2 - 3 = -1.
				num = a.Length - b.Length;
			}
			return num;
		}
	}
}
