/// <summary>
/// Resolves a font to both its FontFile and its FontProgram2.
/// </summary>
internal interface IFontResolver
{
    FontFile GetFontFile();

    FontProgram2 GetFontProgram();
}
