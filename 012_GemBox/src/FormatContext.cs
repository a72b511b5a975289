/// <summary>
/// Supplies a TemporaryFontPackage through a single GetResult call.
/// </summary>
internal interface FormatContext
{
    TemporaryFontPackage GetResult();
}
