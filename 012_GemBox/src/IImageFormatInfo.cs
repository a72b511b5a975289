/// <summary>
/// Image format descriptor that returns a GemBox.Imaging file format and a description.
/// </summary>
internal interface IImageFormatInfo
{
    GemBox.Imaging.ImageFileFormat GetImageFileFormat();

    string GetDescription();
}
