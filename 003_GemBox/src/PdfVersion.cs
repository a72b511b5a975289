/// <summary>
/// Versions are stored as major times ten plus minor, so PDF_1_7 is 17 and PDF_2_0 is 20 and
/// numeric comparisons order them correctly; each ValueLabel holds the dotted version text.
/// </summary>
internal enum PdfVersion : int
{
    [ValueLabel("1.0", false)]
    PDF_1_0 = 10,
    [ValueLabel("1.1", false)]
    PDF_1_1 = 11,
    [ValueLabel("1.2", false)]
    PDF_1_2 = 12,
    [ValueLabel("1.3", false)]
    PDF_1_3 = 13,
    [ValueLabel("1.4", false)]
    PDF_1_4 = 14,
    [ValueLabel("1.5", false)]
    PDF_1_5 = 15,
    [ValueLabel("1.6", false)]
    PDF_1_6 = 16,
    [ValueLabel("1.7", false)]
    PDF_1_7 = 17,
    [ValueLabel("2.0", false)]
    PDF_2_0 = 20,
}
