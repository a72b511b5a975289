/*
 * Exposes a Flate filter's decode parameters (predictor, colors, bits per component, columns) and
 * opens streams that compress or decompress PDF stream data. Getters read from DecodeParms and
 * fall back to defaults of 1, 1, 8 and 1. Setters write through GetEditableDecodeParms and store
 * null instead of a default value, so that entry is left out. Open wraps the base stream in a zlib
 * stream and, when a predictor is set, adds a TIFF or PNG predictor stream on top, built from the
 * current Colors, BitsPerComponent and Columns.
 */
using System;
using System.Diagnostics;
using System.IO;
using GemBox.Compression;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Filters;

internal sealed class PdfFlateDecodeFilter : PdfFilter
{
	#region Constructor

	internal PdfFlateDecodeFilter(PdfFilterCollection parent, int index) : base(parent, index)
	{
	}

	#endregion

	#region Properties

	public override PdfFilterType FilterType => PdfFilterType.FlateDecode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfInteger? PredictorInteger
	{
		get => DecodeParms.GetValue<PdfInteger>(PdfLZWDecodeFilter.PredictorEntryInfo);
		set
		{
			// A null value passes this check, because the lifted comparison is false. It then
			// clears the entry.
			if (value?.Value < 1)
				throw new ArgumentOutOfRangeException(nameof(value), value, Messages.ArgumentLessThan(1));

			// Predictor 1 means no prediction, so it is stored as an absent entry.
			if (value?.Value == 1)
				value = null;

			var decodeParms = GetEditableDecodeParms();
			decodeParms[PdfLZWDecodeFilter.PredictorEntryInfo] = value;

			// Colors, BitsPerComponent and Columns only matter with a predictor, so removing the
			// predictor also drops them. This matches their setters, which refuse to write unless
			// Predictor is greater than 1.
			if (value == null)
			{
				decodeParms[PdfLZWDecodeFilter.ColorsEntryInfo] = null;
				decodeParms[PdfLZWDecodeFilter.BitsPerComponentEntryInfo] = null;
				decodeParms[PdfLZWDecodeFilter.ColumnsEntryInfo] = null;
			}
		}
	}

	public int Predictor
	{
		get => PredictorInteger?.Value ?? 1;
		// For example, Predictor = 1 removes the entry, and Predictor = 12 stores the integer 12.
		set => PredictorInteger = value == 1 ? null : PdfInteger.Create(value);
	}

	public PdfPredictorFunction PredictorFunction
	{
		get => PredictorInteger?.GetEnum<PdfPredictorFunction>() ?? PdfPredictorFunction.None;
		set => PredictorInteger = value == PdfPredictorFunction.None ? null : value.GetInteger();
	}

	public int Colors
	{
		get => DecodeParms.GetValue<PdfInteger>(PdfLZWDecodeFilter.ColorsEntryInfo)?.Value ?? 1;
		set
		{
			if (value < 1)
				throw new ArgumentOutOfRangeException(nameof(value), value, Messages.ArgumentLessThan(1));

			// Predictor must be set above 1 before this or the next two setters are used.
			// Otherwise they throw.
			if (Predictor <= 1)
				throw new InvalidOperationException("Predictor is not greater than 1.");

			GetEditableDecodeParms()[PdfLZWDecodeFilter.ColorsEntryInfo] = value == 1 ? null : PdfInteger.Create(value);
		}
	}

	public int BitsPerComponent
	{
		get => DecodeParms.GetValue<PdfInteger>(PdfLZWDecodeFilter.BitsPerComponentEntryInfo)?.Value ?? 8;
		set
		{
			// The value must appear in the shared ValidBitsPerComponent table. The default 8 is
			// stored as null.
			if (Array.IndexOf(PdfLZWDecodeFilter.ValidBitsPerComponent, value) < 0)
				throw new ArgumentOutOfRangeException(nameof(value), value, Messages.ArgumentMustBeOneOfTheFollowing(PdfLZWDecodeFilter.ValidBitsPerComponent));

			if (Predictor <= 1)
				throw new InvalidOperationException("Predictor is not greater than 1.");

			GetEditableDecodeParms()[PdfLZWDecodeFilter.BitsPerComponentEntryInfo] = value == 8 ? null : PdfInteger.Create(value);
		}
	}

	public int Columns
	{
		get => DecodeParms.GetValue<PdfInteger>(PdfLZWDecodeFilter.ColumnsEntryInfo)?.Value ?? 1;
		set
		{
			if (value < 1)
				throw new ArgumentOutOfRangeException(nameof(value), value, Messages.ArgumentLessThan(1));

			if (Predictor <= 1)
				throw new InvalidOperationException("Predictor is not greater than 1.");

			GetEditableDecodeParms()[PdfLZWDecodeFilter.ColumnsEntryInfo] = value == 1 ? null : PdfInteger.Create(value);
		}
	}

	#endregion

	#region Methods

	internal override Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream)
	{
		var predictorFunction = PredictorFunction;

		switch (mode)
		{
			case PdfStreamDataMode.Read:
				// The data is decompressed first and buffered. Any predictor stream then reverses
				// prediction on the decompressed bytes. With leaveOpen false, disposing the
				// outermost stream disposes the whole chain, including baseStream.
				var stream = new BufferedStream(ZLibReadOnlyStream.CreateZLibOrDeflate(baseStream, leaveOpen: false));

				return predictorFunction switch
				{
					PdfPredictorFunction.None => stream,
					PdfPredictorFunction.TIFF2 => new TiffPredictorReadOnlyStream(Colors, BitsPerComponent, Columns, stream, leaveOpen: false),
					_ => new PngFilterReadOnlyStream(Colors, BitsPerComponent, Columns, stream, leaveOpen: false),
				};
			case PdfStreamDataMode.Write:
				// Every write path builds the same zlib header and takes ownership of baseStream.
				// Prediction is applied before compression, so the predictor stream wraps the
				// compressor.
				static ZLibWriteOnlyStream CreateStream(Stream stream) => new(new ZLibHeader(8, 7, false, 2, 0u), stream, leaveOpen: false);

				// The PNG filter type is the offset from PNGNone, so PNGNone maps to 0.
				return predictorFunction switch
				{
					PdfPredictorFunction.None => CreateStream(baseStream),
					PdfPredictorFunction.TIFF2 => new TiffPredictorWriteOnlyStream(Colors, BitsPerComponent, Columns, CreateStream(baseStream), leaveOpen: false),
					_ => new PngFilterWriteOnlyStream((PngFilterType)(predictorFunction - PdfPredictorFunction.PNGNone), Colors, BitsPerComponent, Columns, CreateStream(baseStream), leaveOpen: false),
				};
			// Any other mode gets no stream.
			default:
				return null;
		}
	}

	/// <summary>
	/// Returns false only for an unknown predictor, which reads back as 0.
	/// </summary>
	internal override bool CanOpen(PdfStreamDataMode mode) => (int)PredictorFunction != 0;

	/// <summary>
	/// Removes entries that equal their defaults. An editable copy is created on the first removal
	/// through the ref argument, and the result comes from the base implementation. An empty or
	/// missing dictionary returns true at once.
	/// </summary>
	internal override bool OptimizeDecodeParms()
	{
		var decodeParms = DecodeParms;
		if (decodeParms == null || decodeParms.Count == 0)
			return true;

		PdfDictionary? optimizedDecodeParms = null;

		if (decodeParms.GetValue<PdfInteger>(PdfLZWDecodeFilter.PredictorEntryInfo)?.Value == 1)
			GetEditableDecodeParms(ref optimizedDecodeParms)[PdfLZWDecodeFilter.PredictorEntryInfo] = null;

		if (decodeParms.GetValue<PdfInteger>(PdfLZWDecodeFilter.ColorsEntryInfo)?.Value == 1)
			GetEditableDecodeParms(ref optimizedDecodeParms)[PdfLZWDecodeFilter.ColorsEntryInfo] = null;

		// For example, an explicit BitsPerComponent of 8 is dropped, while 16 is kept.
		if (decodeParms.GetValue<PdfInteger>(PdfLZWDecodeFilter.BitsPerComponentEntryInfo)?.Value == 8)
			GetEditableDecodeParms(ref optimizedDecodeParms)[PdfLZWDecodeFilter.BitsPerComponentEntryInfo] = null;

		if (decodeParms.GetValue<PdfInteger>(PdfLZWDecodeFilter.ColumnsEntryInfo)?.Value == 1)
			GetEditableDecodeParms(ref optimizedDecodeParms)[PdfLZWDecodeFilter.ColumnsEntryInfo] = null;

		return base.OptimizeDecodeParms();
	}

	#endregion
}
