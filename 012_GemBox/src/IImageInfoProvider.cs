/// <summary>
/// Declares a single method returning a RenderContext.
/// </summary>
internal interface IImageInfoProvider
{
    RenderContext GetInfo();
}
