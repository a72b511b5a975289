/// <summary>
/// Classifies matrices. Identity is the zero default and Unknown comes last.
/// </summary>
internal enum MatrixKind
{
    Identity,
    Translation,
    Scaling,
    TranslationScaling,
    Unknown
}
