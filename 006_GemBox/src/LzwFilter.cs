/*
 * Configures an LZW filter and builds the streams that decode or encode its data. The setters
 * store predictor settings in the filter's dictionary and leave out any value equal to its
 * default. Colors, BitsPerComponent and Columns can be set only after a predictor other than 1,
 * and removing the predictor removes them too. CreateFilterStream wraps an LzwDecodeStream or
 * LzwEncodeStream in a TIFF or PNG predictor stream when a predictor is set, so predictor coding
 * works on the uncompressed side of LZW.
 */
using System;
using System.IO;

/// <summary>
/// Applies the LZW compress/decompress algorithm to encode or decode data.
/// </summary>
internal sealed partial class LzwFilter : FilterBase
{
    internal LzwFilter(DocumentContext value, int pos) : base(value, pos) { }

    /// <summary>
    /// Descriptors of the parameter keys stored through GetDictionary; the four internal ones are
    /// reachable from other code, EarlyChange only from here.
    /// </summary>
    internal static readonly PdfKeyDescriptor Predictor = new PdfKeyDescriptor(ResourceStrings.GetString(-1864713173), PdfObjectType2.Number, 35, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
    internal static readonly PdfKeyDescriptor Colors = new PdfKeyDescriptor(ResourceStrings.GetString(-1865029157), PdfObjectType2.Number, 35, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
    internal static readonly PdfKeyDescriptor BitsPerComponent = new PdfKeyDescriptor(ResourceStrings.GetString(-1864701968), PdfObjectType2.Number, 36, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
    internal static readonly PdfKeyDescriptor Columns = new PdfKeyDescriptor(ResourceStrings.GetString(-1865258481), PdfObjectType2.Number, 36, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
    private static readonly PdfKeyDescriptor EarlyChange = new PdfKeyDescriptor(ResourceStrings.GetString(-1864713189), PdfObjectType2.Number, 36, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

    /// <summary>
    /// The only values SetBitsPerComponent accepts; 3, for example, throws.
    /// </summary>
    internal static readonly int[] ValidBitsPerComponent = new int[] { 1, 2, 4, 8, 16 };

    /// <summary>
    /// Gets the type of the filter.
    /// </summary>
    public override FilterName FilterType => FilterName.LZWDecode;

    /// <summary>
    /// Specifies the predictor.
    /// Default value 1
    /// </summary>
    /// <param name="value">The value.</param>
    private void SetPredictorValue(CachedNumber value)
    {
        // A null value passes this check, because the lifted comparison gives false, and it means
        // the predictor is removed.
        if (value?.GetInt32() < 1)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864713207), value, StringFormatter.FormatAtLeast(1));
        }

        // 1 is the default, so it is stored as no value at all.
        if (value?.GetInt32() == 1)
        {
            value = null;
        }

        var dict = GetDictionary();

        dict.SetInheritableValue(Predictor, value);

        // These three settings only go with a predictor, so they are removed along with it.
        if (value == null)
        {
            dict.SetInheritableValue(Colors, null);
            dict.SetInheritableValue(BitsPerComponent, null);
            dict.SetInheritableValue(Columns, null);
        }
    }

    /// <summary>
    /// Gets the predictor.
    /// Default value: 1
    /// </summary>
    /// <returns>Returns the predictor value</returns>
    public int GetPredictor() => GetPredictorValue()?.GetInt32() ?? 1;

    /// <summary>
    /// Set the predictor
    /// </summary>
    public void SetPredictor(int value)
    {
        // Both overloads send the default (1 or None) as null, which removes the key.
        SetPredictorValue(value == 1 ? null : CachedNumber.FromInt32(value));
    }

    /// <summary>
    /// Set the predictor
    /// </summary>
    public void SetPredictor(PredictorKind value)
    {
        SetPredictorValue(value == PredictorKind.None ? null : EnumConverter.ToCachedNumber<PredictorKind>(value));
    }

    /// <summary>
    /// Component(s) for a predictor
    /// Default value: 1
    /// </summary>
    public void SetColors(int value)
    {
        if (value < 1)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864713090), value, StringFormatter.FormatAtLeast(1));
        }

        // A predictor above 1 must already be set, so SetPredictor has to come first; otherwise
        // this throws.
        if (GetPredictor() <= 1)
        {
            throw new InvalidOperationException(ResourceStrings.GetString(-1864712709));
        }

        var dict = GetDictionary();

        // 1 is the default and removes the key rather than being stored.
        dict.SetInheritableValue(Colors, value == 1 ? null : CachedNumber.FromInt32(value));
    }

    /// <summary>
    /// Bits per component for a predictor
    /// Default value: 8
    /// </summary>
    public void SetBitsPerComponent(int value)
    {
        if (Array.IndexOf(ValidBitsPerComponent, value) < 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864713117), value, StringFormatter.FormatOneOf(ValidBitsPerComponent));
        }

        if (GetPredictor() <= 1)
        {
            throw new InvalidOperationException(ResourceStrings.GetString(-1864712709));
        }

        var dict = GetDictionary();

        // 8 is the default, so setting 8 removes the key.
        dict.SetInheritableValue(BitsPerComponent, value == 8 ? null : CachedNumber.FromInt32(value));
    }

    /// <summary>
    /// the number of columns in the sample image data
    /// Default value: 1.
    /// </summary>
    public void SetColumns(int value)
    {
        if (value < 1)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864713112), value, StringFormatter.FormatAtLeast(1));
        }

        if (GetPredictor() <= 1)
        {
            throw new InvalidOperationException(ResourceStrings.GetString(-1864712709));
        }

        var dict = GetDictionary();

        // Same rule as colors: 1 removes the key.
        dict.SetInheritableValue(Columns, value == 1 ? null : CachedNumber.FromInt32(value));
    }

    /// <summary>
    /// Sets whether the code length is increased one code early.
    /// Default value: true.
    /// </summary>
    public void SetEarlyChange(bool value)
    {
        var dict = GetDictionary();

        // true is the default and removes the key; false stores 0.
        dict.SetInheritableValue(EarlyChange, value ? null : CachedNumber.Zero);
    }

    /// <summary>
    /// Return Stream Write or Read for a filter
    /// </summary>
    internal override Stream CreateFilterStream(FileAccessMode action, Stream stream, DecodeContext2 context)
    {
        // The predictor decides the wrapper; in every branch the LZW stream is the innermost one,
        // next to stream.
        var predictor = GetPredictorKind();

        switch (action)
        {
            case FileAccessMode.Read:

                switch (predictor)
                {
                    case PredictorKind.None:

                        return new LzwDecodeStream(stream);

                    case PredictorKind.TIFF2:

                        // On read, the decoded LZW bytes go to BitmapRowReader along with the
                        // stored colors, bits per component and columns.
                        return new BitmapRowReader(GetColors(), GetBitsPerComponent(), GetColumns(), new LzwDecodeStream(stream), false);

                    default:

                        return new PngDecodeStream(GetColors(), GetBitsPerComponent(), GetColumns(), new LzwDecodeStream(stream), false);
                }

            case FileAccessMode.Write:

                switch (predictor)
                {
                    case PredictorKind.None:

                        return new LzwEncodeStream(stream);

                    case PredictorKind.TIFF2:

                        return new Tiff2EncodeStream(GetColors(), GetBitsPerComponent(), GetColumns(), new LzwEncodeStream(stream), false);

                    default:

                        // The predictor kind is turned into a PNG filter kind by subtracting 10,
                        // so a kind with value 12 gives 2. Written bytes pass through the PNG
                        // stream first, then to the LZW encoder.
                        return new PngEncodeStream((PngFilterKind)(byte)((int)predictor - 10), GetColors(), GetBitsPerComponent(), GetColumns(), new LzwEncodeStream(stream), false);
                }
        }

        // Access modes other than Read and Write get no stream.
        return null;
    }

    internal override bool IsPredictorEnabled(FileAccessMode action)
    {
        // Depends only on the predictor; the access mode isn't used.
        return GetPredictorKind() != PredictorKind.None;
    }
}
