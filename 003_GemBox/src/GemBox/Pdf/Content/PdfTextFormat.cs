using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;

namespace GemBox.Pdf.Content;

/// <summary>
/// Represents a PDF text format object.
/// </summary>
/// <remarks>
/// This class is used to manipulate the content stream format.<br/>
/// Format of each graphic content element is specified by the content settings
/// which contain values used during the element's content generation.
/// </remarks>
internal sealed class PdfTextFormat
{
    #region Fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IPdfContentFormatProvider provider;
    #endregion

    #region Constructors

    internal PdfTextFormat(IPdfContentFormatProvider provider) => this.provider = provider;

    #endregion

    #region Public members

    /// <summary>
    /// Gets or sets a value indicating whether a text content element should use fill operation.
    /// </summary>
    /// <value><b>True</b> to use fill operation; otherwise, <b>false</b>.</value>
    /// <remarks>
    /// Changing the value of this property does not change existing text in the page
    /// content but it affects the text content generation.
    /// </remarks>
    public bool IsFilled { get => provider.TextIsFilled; set => provider.TextIsFilled = value; }

    /// <summary>
    /// Gets or sets a value indicating whether a text content element should use stroke operation.
    /// </summary>
    /// <value><b>True</b> to use stroke operation; otherwise, <b>false</b>.</value>
    /// <remarks>
    /// Changing the value of this property does not change existing text in the page
    /// content but it affects the text content generation.
    /// </remarks>
    public bool IsStroked { get => provider.TextIsStroked; set => provider.TextIsStroked = value; }

    /// <summary>
    /// Gets or sets a value indicating whether a text content element should affect clipping path.
    /// </summary>
    /// <value><b>True</b> if text should affect clipping path; otherwise, <b>False</b>.</value>
    /// <remarks>
    /// Changing the value of this property does not change existing text in the page
    /// content but it affects the text content generation.
    /// </remarks>
    public bool IsClipped { get => provider.TextIsClipped; set => provider.TextIsClipped = value; }

    /// <summary>
    /// Gets the text font used when text content element is generated.
    /// </summary>
    /// <returns>The text font derived from <see cref="PdfTextFormat.GetFont"/> and <see cref="PdfContentFormat.Transform"/> matrix scale.</returns>
    public PdfFont? Font => provider.TextFont;

    /// <summary>
    /// Gets the text font used when text content element is generated together with its size.
    /// </summary>
    /// <param name="size">The size measured in text space units.</param>
    /// <returns>The `PdfBasicFont` object.</returns>
    /// <remarks>
    /// If the font or size is not set, then font is considered undefined and in that case
    /// text content element will not be generated at all.
    /// </remarks>
    public PdfBasicFont? GetFont(out double size) => provider.TextGetFont(out size);

    /// <summary>
    /// Sets a specified text font and size used when text content element is generated.
    /// </summary>
    /// <param name="font">The <see cref="PdfTrueTypeFont" /> or <see cref="PdfCompositeFont" /> object.</param>
    /// <param name="size">The size measured in text space units.</param>
    /// <exception cref="ArgumentNullException">The font is `null`.</exception>
    public void SetFont(PdfBasicFont font, double size)
    {
        if (font == null)
            throw new ArgumentNullException(nameof(font));

        // A font belonging to another document is cloned into this provider's document before use.
        // The size is checked to be a valid PDF number.
        provider.TextSetFont(font.CloneIfNeeded(provider.Document), GemBox.Pdf.Objects.PdfNumber.Verify(size));
    }

    /// <summary>
    /// Gets or sets a value that is used to adjust spacing between consecutive characters when text content element is generated.
    /// </summary>
    /// <value>The character spacing in unscaled text space units.</value>
    /// <remarks>
    /// This value is added to the width of each character after it has been displayed,
    /// but before any word spacing parameter is applied.
    /// </remarks>
    public double CharacterSpacing
    {
        get => provider.TextCharacterSpacing;
        set => provider.TextCharacterSpacing = GemBox.Pdf.Objects.PdfNumber.Verify(value);
    }

    /// <summary>
    /// Gets or sets a value that is used to adjust spacing between consecutive word when text content element is generated.
    /// </summary>
    /// <value>The word spacing in unscaled text space units.</value>
    /// <remarks>
    /// This value is added to the width of each single byte word space after it has been displayed,
    /// but before any word spacing parameter is applied.
    /// </remarks>
    public double WordSpacing
    {
        get => provider.TextWordSpacing;
        set => provider.TextWordSpacing = GemBox.Pdf.Objects.PdfNumber.Verify(value);
    }

    /// <summary>
    /// Gets or sets a value that is used to adjust horizontal scaling of each glyph's width when text content element is generated.
    /// </summary>
    /// <value>The horizontal scaling in percentages.</value>
    public double HorizontalScaling
    {
        get => provider.TextHorizontalScaling;
        set => provider.TextHorizontalScaling = GemBox.Pdf.Objects.PdfNumber.Verify(value);
    }

    /// <summary>
    /// Gets or sets a value that is used to adjust the next line of the text start location on a opposite axis from a text flow when text is set using a `NextLine()` method.
    /// </summary>
    /// <value>The text leading.</value>
    public double Leading
    {
        get => provider.TextLeading;
        set => provider.TextLeading = GemBox.Pdf.Objects.PdfNumber.Verify(value);
    }

    /// <summary>
    /// Gets or sets a value that is used to adjust text rise which specifies the distance to move the baseline up or down.
    /// </summary>
    /// <value>The text rise.</value>
    public double Rise
    {
        get => provider.TextRise;
        set => provider.TextRise = GemBox.Pdf.Objects.PdfNumber.Verify(value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the later emitted glyphs from text, which overlap the glyphs previously painted, replace the glyphs previously painted.
    /// </summary>
    /// <value><b>True</b> if knockout is enabled; otherwise, <b>false</b>.</value>
    public bool Knockout { get => provider.TextKnockout; set => provider.TextKnockout = value; }
    #endregion

    #region Internal members

    /// <summary>
    /// Copies text settings from one provider to another. Data from another document is cloned into
    /// the target document so it does not reference foreign objects, while a null source resets to
    /// the initial settings.
    /// </summary>
    internal static void SetData(IPdfContentFormatProvider provider, IPdfContentFormatProvider? textFormatProvider)
    {
        PdfTextFormatData textData;

        if (textFormatProvider != null)
        {
            PdfDocument document = provider.Document, textDocument = textFormatProvider.Document;
            if (!ReferenceEquals(document, textDocument))
            {
                textData = textFormatProvider.FormatData.Text
                    .Clone(document.BeginClone(textDocument));
            }
            else
            {
                // Within the same document the cached instance is shared, not cloned.
                textData = PdfFormatHelper.GetCachedTextFormatData(textFormatProvider);
            }
        }
        else
        {
            textData = PdfTextFormatData.Initial;
        }

        provider.TextData = textData;
    }

    /// <summary>
    /// A null text format resets the provider to the initial text settings.
    /// </summary>
    internal static void SetData(IPdfContentFormatProvider provider,
        PdfTextFormat? textFormat)
        => SetData(provider, textFormat?.provider);
    #endregion
}
