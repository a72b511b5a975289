/// <summary>
/// Standard font set of fourteen named faces plus Unknown: each named face points to its AFM
/// metrics entry inside one zip archive asset, and most also carry a ValueLabel with the hyphenated
/// face name. Unknown, the zero value, has a null label and no asset.
/// </summary>
internal enum StandardFontType
{
  [ValueLabel(null, false)] Unknown,
  /// <summary>
  /// Label text and AFM entry name share the same hyphenated face name.
  /// </summary>
  [ValueLabel("Times-Roman", false), InternalAssetHandle("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Roman.afm")] TimesRoman,
  [ValueLabel("Times-Bold", false), InternalAssetHandle("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Bold.afm")] TimesBold,
  [ValueLabel("Times-Italic", false), InternalAssetHandle("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Italic.afm")] TimesItalic,
  [ValueLabel("Times-BoldItalic", false), InternalAssetHandle("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-BoldItalic.afm")] TimesBoldItalic,
  /// <summary>
  /// Helvetica, like Courier, Symbol and ZapfDingbats, carries only an asset handle and no
  /// ValueLabel.
  /// </summary>
  [InternalAssetHandle("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica.afm")] Helvetica,
  [ValueLabel("Helvetica-Bold", false), InternalAssetHandle("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-Bold.afm")] HelveticaBold,
  [ValueLabel("Helvetica-Oblique", false), InternalAssetHandle("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-Oblique.afm")] HelveticaOblique,
  [ValueLabel("Helvetica-BoldOblique", false), InternalAssetHandle("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-BoldOblique.afm")] HelveticaBoldOblique,
  [InternalAssetHandle("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier.afm")] Courier,
  [ValueLabel("Courier-Bold", false), InternalAssetHandle("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-Bold.afm")] CourierBold,
  [ValueLabel("Courier-Oblique", false), InternalAssetHandle("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-Oblique.afm")] CourierOblique,
  [ValueLabel("Courier-BoldOblique", false), InternalAssetHandle("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-BoldOblique.afm")] CourierBoldOblique,
  [InternalAssetHandle("GemBox.Pdf.Resources.Core14_AFMs.zip", "Symbol.afm")] Symbol,
  [InternalAssetHandle("GemBox.Pdf.Resources.Core14_AFMs.zip", "ZapfDingbats.afm")] ZapfDingbats,
}
