namespace GemBox.Pdf.Portfolios;

using System;
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

/// <summary>
/// Represents the colors defined for the parent collection.
/// </summary>
public class PdfPortfolioColors : PdfObject
{
    #region Fields

    /// <summary>
    /// Keys of the portfolio's Colors sub-dictionary, all stored as arrays. The property names
    /// differ from the keys: Background is stored under EmbView, CardBackground under EmbBackdrop,
    /// CardBorder under EmbBorder, PrimaryText under EmbPrimary and SecondaryText under
    /// EmbSecondary.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfEntryDescriptor ColorsFilter = new("Colors", PdfObjectType.Dictionary, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfEntryDescriptor BackgroundFilter = new("EmbView", PdfObjectType.Array, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfEntryDescriptor CardBackgroundFilter = new("EmbBackdrop", PdfObjectType.Array, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfEntryDescriptor CardBorderFilter = new("EmbBorder", PdfObjectType.Array, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfEntryDescriptor PrimaryTextFilter = new("EmbPrimary", PdfObjectType.Array, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfEntryDescriptor SecondaryTextFilter = new("EmbSecondary", PdfObjectType.Array, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly PdfPortfolio parent;

    #endregion

    #region Constructors

    /// <summary>
    /// Keeps only the parent. Every read and write goes through the parent's dictionary, so this
    /// object holds no color state of its own and stays valid when Colors is removed and recreated.
    /// </summary>
    internal PdfPortfolioColors(PdfPortfolio parent)
    {
        this.parent = parent;
    }

    #endregion

    #region Properties

    PdfDictionary Dictionary
    {
        // Read from the portfolio dictionary on every access rather than cached. This way it
        // follows Colors being added or removed by SetValue. It is null when the portfolio has no
        // Colors entry.
        get => (PdfDictionary)this.parent.GetDictionary().GetEntry(ColorsFilter);
    }

    /// <summary>
    /// Null until a color has been set, and again after the last color is cleared.
    /// </summary>
    internal override PdfBasicCollection Source { get => this.Dictionary; }

    #endregion

    #region Methods

    internal override PdfDictionary GetDictionary() => this.Dictionary;

    #endregion

    #region Methods

    PdfColor? GetValue(PdfEntryDescriptor entry)
    {
        // With no Colors dictionary, or no entry for the key, null is passed to PdfColor.Create.
        return PdfColor.Create((PdfArray)this.Dictionary?.GetEntry(entry));
    }

    void SetValue(PdfEntryDescriptor entry, PdfColor? color)
    {
        var dictionary = this.Dictionary;
        if (color == null)
        {
            if (dictionary == null)
                return;

            // Removing the last color also removes the Colors entry from the portfolio dictionary,
            // so no empty dictionary is left behind. Clearing a color that was never set, or
            // clearing when Colors is absent, changes nothing.
            if (dictionary.Remove(entry.GetPdfName()) && dictionary.Count == 0)
                this.parent.GetDictionary().Remove(ColorsFilter.GetPdfName());
        }
        else
        {
            var colorSpace = color.Value.Space;
            // Only DeviceRGB colors are accepted. Any other family throws before anything is
            // written, so a rejected color leaves the Colors dictionary and the portfolio
            // dictionary as they were.
            if (colorSpace.Family != PdfColorSpaceFamily.DeviceRGB)
                throw new ArgumentException(ContentFormatter.FormatColorSpaceFamilyPair(colorSpace.Family, PdfColorSpaceFamily.DeviceRGB));

            // Create only on set.
            if (dictionary == null)
                this.parent.GetDictionary().SetEntry(ColorsFilter, dictionary = PdfDictionary.Create(1));
            // The color is written in array form and replaces any previous value under the same
            // key.
            dictionary.SetEntry(entry, color.Value.ToArray());
        }
    }

    /// <summary>
    /// Gets or sets the backdrop color.
    /// </summary>
    /// <remarks>
    /// If not specified, the default background color or portfolio file-specific color is used.
    /// This color is also used when the portfolio contains a file that the viewer application cannot open.
    /// </remarks>
    /// <seealso href="https://www.w3.org/TR/WCAG20/#relativeluminancedef">
    /// Viewer applications may use the <see cref="Luminance"/> formula from the WCAG20 website to find pairs of colors.
    /// </seealso>
    public PdfColor? Background { get => this.GetValue(BackgroundFilter); set => this.SetValue(BackgroundFilter, value); }

    /// <summary>
    /// Gets or sets the color used as the background for cards within the portfolio navigator.
    /// </summary>
    /// <remarks>
    /// If not specified, the default background card color or portfolio file-specific color is used.
    /// </remarks>
    /// <seealso href="https://www.w3.org/TR/WCAG20/#relativeluminancedef">
    /// Viewer applications may use the <see cref="Luminance"/> formula from the WCAG20 website to find pairs of colors.
    /// </seealso>
    public PdfColor? CardBackground { get => this.GetValue(CardBackgroundFilter); set => this.SetValue(CardBackgroundFilter, value); }

    /// <summary>
    /// Gets or sets the color used for the borders around cards within the portfolio navigator.
    /// </summary>
    /// <remarks>
    /// If not specified, the default card border color or portfolio file-specific color is used.
    /// </remarks>
    /// <seealso href="https://www.w3.org/TR/WCAG20/#relativeluminancedef">
    /// Viewer applications may use the <see cref="Luminance"/> formula from the WCAG20 website to find pairs of colors.
    /// </seealso>
    public PdfColor? CardBorder { get => this.GetValue(CardBorderFilter); set => this.SetValue(CardBorderFilter, value); }

    /// <summary>
    /// Gets or sets the color for the main text used to display file titles in the upper left corner of the navigator cards.
    /// </summary>
    /// <remarks>
    /// If not specified, the default card primary text color or portfolio file-specific color is used.
    /// The secondary text uses slightly muted shades from the primary text color.
    /// </remarks>
    /// <seealso href="https://www.w3.org/TR/WCAG20/#relativeluminancedef">
    /// Viewer applications may use the <see cref="Luminance"/> formula from the WCAG20 website to find pairs of colors.
    /// </seealso>
    public PdfColor? PrimaryText { get => this.GetValue(PrimaryTextFilter); set => this.SetValue(PrimaryTextFilter, value); }

    /// <summary>
    /// Gets or sets the color used to display additional indicators on portfolio cards.
    /// </summary>
    /// <remarks>
    /// If not specified, the default secondary text color or portfolio file-specific color is used.
    /// This value is also applied to dates and file sizes in the details view.
    /// </remarks>
    /// <seealso href="https://www.w3.org/TR/WCAG20/#relativeluminancedef">
    /// Viewer applications may use the <see cref="Luminance"/> formula from the WCAG20 website to find pairs of colors.
    /// </seealso>
    public PdfColor? SecondaryText { get => this.GetValue(SecondaryTextFilter); set => this.SetValue(SecondaryTextFilter, value); }

    #endregion
}
