/// <summary>
/// Names four annotation exchange formats as int codes: FDF 0, XFDF 1, HTML 2 and PDF 3.
/// </summary>
internal enum AnnotationFormat : int
{
    FDF = 0,

    XFDF = 1,

    HTML = 2,

    PDF = 3,
}
