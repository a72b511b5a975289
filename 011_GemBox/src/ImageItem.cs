/// <summary>
/// Image content box exposing a tag, crop padding, bitmap effects and an optional z-order.
/// </summary>
internal interface ImageItem : IContentBox
{
    object GetTag();

    Padding Crop { get; }

    GemBox.Drawing.Imaging.BitmapEffects GetBitmapEffects();

    int? GetZOrder();
}
