/// <summary>
/// PDF versions valued as the version times ten, so 1.4 is 14 and 2.0 is 20; CMapInfo holds the
/// dotted text, such as 1.7.
/// </summary>
internal enum PdfVersion
{
    [CMapInfo("1.0", false)]
    PDF_1_0 = 10,
    [CMapInfo("1.1", false)]
    PDF_1_1 = 11,
    [CMapInfo("1.2", false)]
    PDF_1_2 = 12,
    [CMapInfo("1.3", false)]
    PDF_1_3 = 13,
    [CMapInfo("1.4", false)]
    PDF_1_4 = 14,
    [CMapInfo("1.5", false)]
    PDF_1_5 = 15,
    [CMapInfo("1.6", false)]
    PDF_1_6 = 16,
    [CMapInfo("1.7", false)]
    PDF_1_7 = 17,
    [CMapInfo("2.0", false)]
    PDF_2_0 = 20,
}
