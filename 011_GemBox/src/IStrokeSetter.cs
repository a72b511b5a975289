/// <summary>
/// Sets a stroke width as an integer.
/// </summary>
internal interface IStrokeSetter
{
    void SetWidth(int width);
}
