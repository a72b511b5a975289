/*
 * PDF versions. Each value is the version times ten, so PDF_1_7 is 17 and versions compare as
 * integers, while PdfEnumName holds the dotted text such as "1.7".
 */
namespace GemBox.Pdf;

internal enum PdfVersion
{
    [PdfEnumName("1.0")]
    PDF_1_0 = 10,

    [PdfEnumName("1.1")]
    PDF_1_1 = 11,

    [PdfEnumName("1.2")]
    PDF_1_2 = 12,

    [PdfEnumName("1.3")]
    PDF_1_3 = 13,

    [PdfEnumName("1.4")]
    PDF_1_4 = 14,

    [PdfEnumName("1.5")]
    PDF_1_5 = 15,

    [PdfEnumName("1.6")]
    PDF_1_6 = 16,

    [PdfEnumName("1.7")]
    PDF_1_7 = 17,

    [PdfEnumName("2.0")]
    PDF_2_0 = 20
}
