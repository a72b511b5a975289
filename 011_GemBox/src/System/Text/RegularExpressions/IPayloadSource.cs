internal interface IPayloadSource : ContentNode2
{
    new FontProgram2 GetFontData();
}
