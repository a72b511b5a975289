
/// <summary>
/// The labels are the CMap names for each character collection. Unknown carries a null label.
/// </summary>
internal enum CidCollection
{
    
    [ValueLabel(null, false)]
    Unknown = 0,
    
    [ValueLabel("Adobe-GB1-UCS2", false)]
    [dde("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-GB1-UCS2")]
    Adobe_GB1_UCS2 = 1,
    
    [ValueLabel("Adobe-CNS1-UCS2", false)]
    [dde("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-CNS1-UCS2")]
    Adobe_CNS1_UCS2 = 2,
    
    [ValueLabel("Adobe-Japan1-UCS2", false)]
    [dde("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-Japan1-UCS2")]
    Adobe_Japan1_UCS2 = 3,
    
    [ValueLabel("Adobe-Korea1-UCS2", false)]
    [dde("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-Korea1-UCS2")]
    Adobe_Korea1_UCS2 = 4,
}
