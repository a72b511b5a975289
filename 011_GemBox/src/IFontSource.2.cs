/// <summary>
/// Supplies font program data through a single FontProgram2 getter.
/// </summary>
internal interface IFontSource
{
    FontProgram2 GetFontData();
}
