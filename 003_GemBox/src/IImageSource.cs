/// <summary>
/// Image source giving image data, an optional size and its element.
/// </summary>
internal interface IImageSource
{
    #region Methods

    ContextType GetImageData();
    kqo? GetImageSize();
    BaseElement GetElement();

    #endregion
}
